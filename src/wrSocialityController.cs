/*
 * Shows a slide-out panel in the waiting room that lists the local player's social contacts. Start
 * fills it with contacts for which HasRelation accepts relation 1, and CreateRecentPlayList
 * rebuilds it with those accepted for 8. Both clear the previous items first. Each item comes from
 * a prefab placed under the FriendList object, with its name coloured by sex, its background
 * greyed when offline, and a level label. OnClickShowOrHideSociality slides the panel 210 units
 * right to hide it and left to show it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class wrSocialityController : MonoBehaviour 
{
	/// <summary>
	/// Starts true, so the first click slides the panel left to show it.
	/// </summary>
	public bool m_isHiden = true;
	
	/// <summary>
	/// Holds every spawned item so ClearFriendItems can destroy them before the next rebuild.
	/// </summary>
	ArrayList friendItemArray = new ArrayList();
	int countIndex;
	
	/// <summary>
	/// Reused in turn for each child lookup on an item.
	/// </summary>
	GameObject tmp;
	
	static float TWEEN_DURATION = 0.15f;
	
	void Start ()
	{
		CreateAttentionList();
	}
	
	public void OnClickShowOrHideSociality(GameObject gameObject)
	{
		m_isHiden = !m_isHiden;
		
		if (m_isHiden)
		{
			// The offset is taken from the current position, so a click during a running tween
			// moves relative to wherever the panel is at that moment.
			TweenPosition.Begin(base.gameObject, TWEEN_DURATION, transform.localPosition + Vector3.right * 210);
		}
		else
		{
			TweenPosition.Begin(base.gameObject, TWEEN_DURATION, transform.localPosition + Vector3.left * 210);
		}
	}
	
	public void CreateAttentionList()
	{
		CreateSocialityList.AttetionSortByOnlineLevel();
		
		ClearFriendItems();
		
		int positionx = -45;
		int positiony= 40;
		int positionz = 0;
		
		foreach( KeyValuePair<string, SocialityInfo> pair in GameMain.instance.GetLocalRoleData().SocialityDic)
		{
			if (!CreateSocialityList.HasRelation(pair.Value.relation, 1) ) 
			{
				continue;
			}
			
			//generate gameObject
			GameObject dance = (GameObject)Instantiate(ResManager.Load("Prefabs/Prefab_Items/FriendItemForWaitingRoom"));
			dance.name = "ListItem" + countIndex;
			// GameObject.Find runs once per item and only finds the path while that object is
			// active.
			dance.transform.parent = GameObject.Find("Sociality/FriendList").transform;
			dance.transform.localScale = new Vector3(1, 1, 1);
			dance.transform.localPosition = new Vector3(positionx, positiony, positionz);
			
			// Items stack 30 units apart: y = 40, 10, -20 and so on.
			positiony -= 30;
			countIndex++;	
				
			//name
			tmp = dance.transform.FindChild("name").gameObject;
			tmp.GetComponent<UILabel>().text = pair.Value.name;
			
			// Sex 0 is coloured blue; any other value is magenta.
			if (pair.Value.sex == 0)
			{
				tmp.GetComponent<UILabel>().color = Color.blue;				
			}
			else
			{
				tmp.GetComponent<UILabel>().color = Color.magenta;	
			}
			
			if (pair.Value.online == 0)
			{
				tmp = dance.transform.FindChild("background").gameObject;
				tmp.GetComponent<UISlicedSprite>().color = Color.gray;		
			}
			
			//play level
			tmp = dance.transform.FindChild("level").gameObject;
			tmp.GetComponent<UILabel>().text = "LV" + pair.Value.level.ToString();
			friendItemArray.Add(dance);
		}
	}
	
	/// <summary>
	/// Same layout and fields as CreateAttentionList, but it keeps only contacts accepted for
	/// relation 8.
	/// </summary>
	public void CreateRecentPlayList()
	{
		CreateSocialityList.RecentSortByDanceTime();
		
		ClearFriendItems();
		
		int positionx = -45;
		int positiony= 40;
		int positionz = 0;
		
		foreach( KeyValuePair<string, SocialityInfo> pair in GameMain.instance.GetLocalRoleData().SocialityDic)
		{
			if (!CreateSocialityList.HasRelation(pair.Value.relation, 8)) 
			{
				continue;
			}
			
			//generate gameObject
			GameObject dance = (GameObject)Instantiate(ResManager.Load("Prefabs/Prefab_Items/FriendItemForWaitingRoom"));
			dance.name = "ListItem" + countIndex;
			dance.transform.parent = GameObject.Find("Sociality/FriendList").transform;
			dance.transform.localScale = new Vector3(1, 1, 1);
			dance.transform.localPosition = new Vector3(positionx, positiony, positionz);
			
			positiony -= 30;
			countIndex++;	
				
			//name
			tmp = dance.transform.FindChild("name").gameObject;
			tmp.GetComponent<UILabel>().text = pair.Value.name;
			
			if (pair.Value.sex == 0)
			{
				tmp.GetComponent<UILabel>().color = Color.blue;				
			}
			else
			{
				tmp.GetComponent<UILabel>().color = Color.magenta;	
			}
			
			if (pair.Value.online == 0)
			{
				tmp = dance.transform.FindChild("background").gameObject;
				tmp.GetComponent<UISlicedSprite>().color = Color.gray;		
			}
			
			//play level
			tmp = dance.transform.FindChild("level").gameObject;
			tmp.GetComponent<UILabel>().text = "LV" + pair.Value.level.ToString();
			friendItemArray.Add(dance);
		}
	}
	
	void ClearFriendItems()
	{
		foreach (GameObject gameObj in friendItemArray)
		{
			Debug.Log(gameObj.name);
			// Destroy takes effect at the end of the frame, so old items still exist while the new
			// ones are created in the same call.
			Destroy(gameObj);	
		}
		
		friendItemArray.Clear();
		// Resetting the counter makes new items be named from ListItem0 again.
		countIndex = 0;
	}
}
