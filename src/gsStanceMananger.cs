/*
 * Holds each dancer's stance record keyed by player GUID and places players on the points of a
 * stance group prefab. CreateStanceGroup must run first. SetPlayerStanceInfor, the enum and
 * euler-angle lookups and the move-data calls use the group with no null check, while the two
 * index-to-position lookups return Vector3.zero until it exists. The dance mode from gStaticVarNew
 * decides which point a record's curPoint becomes when teams form or break, and each such move
 * teleports the player object.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class gsStanceMananger : MonoBehaviour
{
	private gsStanceGroup m_stanceGroup;
	private gsShowerModel m_NormalShowModel;
	private gsRomanticModel m_romanticModel;
	/// <summary>
	/// Starts at 1; CreateStanceGroup overwrites it and uses it in the prefab name.
	/// </summary>
	private int m_joinPlayerNum = 1;

    public static gsStanceMananger sInstance = null;

	/// <summary>
	/// Only SetPlayerStanceInfor adds entries, only UpdatePlayerStanceInfor replaces them, and the
	/// two delete methods remove them.
	/// </summary>
	public Dictionary<uint,StancePointInfo> dicStancePointInfo = new Dictionary<uint, StancePointInfo>();
	private string pointResFile = "Prefabs/DanceGame/PositionPoint/";


	public int JoinPlayer
	{
		set
		{
			m_joinPlayerNum = value;
		}
		get
		{
			return m_joinPlayerNum;
		}
	}

	void Awake()
	{
		sInstance = this;
		GetStanceModel();
	}

	void Start () {

	}
	void Update () {	
	}

	/// <summary>
	/// Component lookups are repeated while null. kVisualPad runs the shower model, kRomantic moves
	/// to the show-time point, and kAppointment or any other mode does nothing.
	/// </summary>
	void UpdateModel()
	{
		if( (m_NormalShowModel == null) )
		{
			m_NormalShowModel = GetComponent<gsShowerModel>();
		}
		if( (m_romanticModel == null) )
		{
			m_romanticModel = GetComponent<gsRomanticModel>();
		}
		switch( gStaticVarNew.instance.sDanceMode ){
		case DanceMode.kVisualPad:
			m_NormalShowModel.ProssShower();
			break;
		case DanceMode.kAppointment:
		    break;
		case DanceMode.kRomantic:
			m_romanticModel.MoveToShowTimePoint();
			break;
		}
	}

	public void ProcessModel()
	{
		UpdateModel();
	}

	void GetStanceModel()
	{
		m_NormalShowModel = GetComponent<gsShowerModel>();
		m_romanticModel = GetComponent<gsRomanticModel>();
	}

	public void CreateStanceGroup(string model, int number)
	{
		m_joinPlayerNum = number;
		// Example: model "X" with number 4 loads the resource at pointResFile + "X_4" and places
		// the copy at the origin.
		GameObject go = (GameObject)Instantiate(ResManager.Load(pointResFile+model+"_"+m_joinPlayerNum));
		go.transform.position = Vector3.zero;
		m_stanceGroup = go.GetComponent<gsStanceGroup>();
		m_stanceGroup.FillGroup();
	}

	public void CreateAppointmentTeamPoint(int number)
	{
		// The group is updated before numbering, and numbering touches only records already in the
		// table.
		m_stanceGroup.UpdateGroup(number);
		SetAppSuccessTeamPoint();
	}

	public Vector3 GetPlayerPositionByIndex(int index)
	{
		if( (m_stanceGroup==null) )
		{
			return Vector3.zero;
		}
		return m_stanceGroup.GetPointByIndex(index);
	}

	public Vector3 GetPointPositionByIndex(int index)
	{
		if( (m_stanceGroup==null) )
		{
			return Vector3.zero;
		}
		return m_stanceGroup.GetPointByIndex(index);
	}

	public Vector3 GetPlayerTargetPointByEnum(IStanceEnum tarEnum, int index)
	{
		return m_stanceGroup.GetPositionByEnum(tarEnum, index);
	}

	/// <summary>
	/// The group's partner data, and in appointment mode the player's rotation, are set on every
	/// call. The record is added only for a new GUID, so a repeated call keeps the first record.
	/// </summary>
	public void SetPlayerStanceInfor(int index, int partnerIndex, IStanceEnum curEnum, CharacterData player, uint guid, uint partnerGuid, byte sex)
	{
		StancePointInfo temp = new StancePointInfo();
		temp.scenePoint = index;
		temp.curPoint = index;
		temp.srcEnum = curEnum;
		temp.guid = guid;
		temp.player = player.gameObject;
		temp.partnerGuid = partnerGuid;
		temp.sex = sex;
		
		SetgsStanceData(index,partnerIndex);

		if( gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic )
		{
			temp.InitRomanticStancePoint(index);
		}
		else if( gStaticVarNew.instance.sDanceMode == DanceMode.kAppointment )
		{
			temp.InitAppointmentPoints(index);
			UpdatePlayerRotation(temp.player, index);
		}
		if( !dicStancePointInfo.ContainsKey( guid) )
		{
			dicStancePointInfo.Add( guid, temp);
		}
	}

	public void UpdatePlayerStanceInfor(StancePointInfo newInfor)
	{
		if( dicStancePointInfo.ContainsKey(newInfor.guid) )
		{
			dicStancePointInfo[newInfor.guid] = newInfor;
		}
	}

	public GameObject GetPlayer(uint guid)
	{
		if(dicStancePointInfo.ContainsKey(guid))
		{
			return dicStancePointInfo[guid].player;
		}
		return null;
	}

	public void DeleteOutLinePlayer(uint guid)
	{
		if( dicStancePointInfo.ContainsKey(guid) )
		{
			dicStancePointInfo.Remove(guid);
		}
	}

	public void DeleteAllPlayer()
	{
		dicStancePointInfo.Clear();
	}

	public int GetPlayerIndexByGUID(uint guid)
	{
		if( dicStancePointInfo.ContainsKey(guid) )
		{
			return dicStancePointInfo[guid].curPoint;
		}
		return -1;
	}

	public StancePointInfo GetPlayerByGUID(uint guid)
	{
		if( dicStancePointInfo.ContainsKey(guid))
		{
			return dicStancePointInfo[guid] ;
		}

		return null;
	}

	public uint GetPlayerPartnerGuid(uint guid)
	{
		if (dicStancePointInfo.ContainsKey(guid))
		{
			return dicStancePointInfo[guid].partnerGuid ;
		}
		
		// 0 means "no partner" here and in the scanning lookups below. GetPlayerPartnerObj then
		// looks up GUID 0, which gives null unless a record is stored under 0.
		return 0u;
	}

	public GameObject GetPlayerPartnerObj(uint guid)
	{
		uint partnerGuid = GetPlayerPartnerGuid(guid);
		StancePointInfo playerInfor = GetPlayerByGUID(partnerGuid);
		if(playerInfor==null)
			return null;
		else 
			return playerInfor.player;
	}
	/// <summary>
	/// Linear scan; if several records share a curPoint, the first in dictionary enumeration order
	/// wins.
	/// </summary>
	public StancePointInfo GetPlayerByIndex(int index)
	{
		foreach(StancePointInfo player in dicStancePointInfo.Values)
		{
			if((int)player.curPoint == index)
			{
				return player;
			}
		}
		return null;
	}

	public Vector3 GetPlayerScenePositionByGUID(uint guid)
	{
		StancePointInfo playerInfo = GetPlayerByGUID(guid);
		return GetPlayerPositionByIndex(playerInfo.scenePoint);
	}

	//find the first player's guid by scecond player guid
	public uint GetPartnerGUIByIndex(uint guid)
	{
		// When several records name the same partner, the first in enumeration order wins; 0 when
		// none does.
		foreach(StancePointInfo player in dicStancePointInfo.Values)
		{
			if( player.partnerGuid == guid )
			{
				return player.guid;
			}
		}
		return 0;
	}

		//find the partner guid by input guid
	public uint GetPartnerGUIDByGUID(uint guid)
	{
		// Same result as GetPlayerPartnerGuid for a stored GUID, but found by a linear scan
		// instead of a key lookup.
		foreach(StancePointInfo player in dicStancePointInfo.Values)
		{
			if( player.guid == guid )
			{
				return player.partnerGuid;
			}
		}
		return 0;
	}

	public void SetgsStanceMoveData(Vector3 toPosition, StancePointInfo player, StancePointInfo tarplayer, int targetIndex)
	{
		m_stanceGroup.SetMoveData(toPosition, player, tarplayer, targetIndex);
	}
	public void SetSingleMoveData(Vector3 toPosition, StancePointInfo curPlayer , int targetIndex)
	{
		m_stanceGroup.SetSingleMoveData(toPosition, curPlayer, targetIndex);
	}

	void SetgsStanceData(int index,int partnerIndex)
	{
		m_stanceGroup.SetPartnerData(partnerIndex,index);
	}

	public Vector3 GetPointEulerAngles(int index)
	{
		return m_stanceGroup.GetPointEulerAngles(index);
	}

	//romantic function
	public void SetTeamMoveDancePoint(bool isDouble)
	{
		// true puts every record on its romanticTeamDance point and false puts it back on its
		// scenePoint; curPoint and the object's position change together.
		if( isDouble )
		{
			ProcessDoubleDance();
		}
		else
		{
			ProcessNormalDance();
		}
	}

	void ProcessNormalDance()
	{
		foreach(StancePointInfo player in dicStancePointInfo.Values)
		{
			player.curPoint = player.scenePoint;
			player.player.transform.position = GetPlayerPositionByIndex(player.scenePoint);
		}
	}

	void ProcessDoubleDance()
	{
		foreach(StancePointInfo player in dicStancePointInfo.Values)
		{
			player.curPoint = player.romanticTeamDance;
			player.player.transform.position = GetPlayerPositionByIndex(player.romanticTeamDance);
		}
	}

	/// <summary>
	/// Romantic mode returns the player to scenePoint and appointment mode to appointSinglePoint;
	/// any other mode sends the player to point 0. Unknown GUIDs are ignored.
	/// </summary>
	public void MoveBackNormalPoint(uint guid)
	{
		if( dicStancePointInfo.ContainsKey(guid) )
		{
			int tarPoint = 0;
			if( gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic )
			{
				tarPoint = dicStancePointInfo[guid].scenePoint;
			}
			else if( gStaticVarNew.instance.sDanceMode == DanceMode.kAppointment )
			{
				tarPoint = dicStancePointInfo[guid].appointSinglePoint;
			}
			dicStancePointInfo[guid].curPoint = tarPoint;
			dicStancePointInfo[guid].player.transform.position = GetPlayerPositionByIndex(tarPoint);
		}
	}

	/// <summary>
	/// Mirror of MoveBackNormalPoint, using romanticTeamDance or appointTeamPoint.
	/// </summary>
	public void MoveToDoublePoint(uint guid)
	{
		if( dicStancePointInfo.ContainsKey(guid) )
		{
			int tarPoint = 0;
			if( gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic )
			{
				tarPoint = dicStancePointInfo[guid].romanticTeamDance;
			}
			else if( gStaticVarNew.instance.sDanceMode == DanceMode.kAppointment )
			{
				tarPoint = dicStancePointInfo[guid].appointTeamPoint;
			}
			dicStancePointInfo[guid].curPoint = tarPoint;

			dicStancePointInfo[guid].player.transform.position = GetPlayerPositionByIndex(tarPoint);
		}
	}

	//appoinment function
	public void GetSexByGUID(byte sex , ref System.Collections.ArrayList sexList)
	{
	    // Appends every record of the given sex to the caller's list without clearing it first.
	    foreach(StancePointInfo player in dicStancePointInfo.Values)
		{
			if( player.sex == sex )
			{
				sexList.Add(player);
			}
		}
	}

	/// <summary>
	/// Copies the group point's euler angles onto the player, so it faces the way that point is
	/// set.
	/// </summary>
	void UpdatePlayerRotation(GameObject player , int index)
	{
		Vector3 angles = GetPointEulerAngles(index);
		player.gameObject.transform.eulerAngles = angles;
	}

	void SetAppSuccessTeamPoint()
	{
		// Team points are numbered from 7 upward, one per couple; both partners get the same
		// number. Entries with no partner or with a team point already set are skipped.
		int startPoint = 6;
		foreach(StancePointInfo player in dicStancePointInfo.Values)
		{
			if(player.partnerGuid == 0)
				continue;
			// A nonzero appointTeamPoint marks a couple already numbered, so the entry counted from
			// the partner's side is skipped here instead of taking a second number.
			if(  player.appointTeamPoint != 0 )
			{
				continue;
			}
			// Example with couples A–B and C–D, enumerated A, B, C, D with no numbers set: A and B
			// get 7, B is then skipped, and C and D get 8.
			startPoint++;
			player.appointTeamPoint = startPoint;
			// If the partner has no record, only the listed player is numbered.
			if( dicStancePointInfo.ContainsKey(player.partnerGuid) )
			{
				dicStancePointInfo[player.partnerGuid].appointTeamPoint = startPoint;
			}
		}
	}
}
