/*
 * Drives the personal-profile page. It reads a profile reply, either from a network buffer or from
 * a pDataLib, into the shared personalInfo and builds the viewed player's avatar. CreateRoleInfo
 * then publishes "UpdatePersonalInfo" so listeners redraw. The tips, mood and impression edits
 * follow one order: a Start method swaps the shown text for an input with confirm and cancel
 * buttons, a Commit method shows a waiting panel and sends the request, and the matching static
 * Handle_ method restores the buttons, stores the reply and refreshes. Every handler and tab reads
 * the singleton instance and its personalInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class pMananger : MonoBehaviour {

	public enum PersonalListType : byte
	{
		LT_NONE = 0,
		LT_INFO,
		LT_PERSONALITY,
		LT_PHOTO,
		LT_ACHIEVEMENT,
		LT_WISH
	};

	/// <summary>
	/// Item the player must own before SentFlower sends a flower request.
	/// </summary>
	public const uint ITEM_FLOWER_ID = 30010004;
	private GameObject stage;

	public UILabel m_nicknameLabel;
	public UILabel m_levelLabel;

	public UILabel m_attentionLabel;
	public UILabel m_bandLabel;
	public UILabel m_positonLabel;

	public UILabel m_mateLabel;
	public UILabel m_popLabel;
	public UILabel m_tipsLabel;
	public UILabel m_tipsInputLabel;

	public UILabel m_moodLabel;

	public UILabel m_moodLabel1;
	public UILabel m_moodTimeLabel1;
	public UILabel m_moodLabel2;
	public UILabel m_moodTimeLabel2;

	public UILabel m_impressLabel;

	public UILabel m_title;

	public UILabel LabelSkill;

	public UILabel LabelAccuracy;

	public UILabel LabelPlayedGameRound;

	public UILabel LabelMoneyCost;

	public UILabel LabelExp;

    public UILabel LabelFanNumber;

	public UITexture m_userIcon;

	/// <summary>
	/// Decides which tab's buttons ResetButtons resets; pPanelController sets it when a tab is
	/// clicked.
	/// </summary>
	public PersonalListType curListType = PersonalListType.LT_INFO;

	public string playerName = string.Empty;
	public string previousPanel = "Friend Panel";
	/// <summary>
	/// Set by Initialize or by the pDataLib handler. Visitor filtering and the tips and mood reply
	/// handlers consult it.
	/// </summary>
	public bool isSelf = true;

	/// <summary>
	/// Filled in place by the Handle_ methods and read by the tabs, the wish list and
	/// pPresentItemManager. It is never replaced, so references to it stay current.
	/// </summary>
	public PersonalSocialityInfo personalInfo = new PersonalSocialityInfo();

	protected static pMananger sInstance = null;
	/// <summary>
	/// Never returns null: the first access with no instance creates a GameObject carrying this
	/// component, which also runs Awake.
	/// </summary>
	public static pMananger instance
	{
		get
		{
			if(sInstance == null)
			{
				GameObject go = new GameObject();
				go.name = "pManangerObject";
				go.SetActive(true);
				sInstance = go.AddComponent<pMananger>();
			}
			return sInstance;
		}
	}

	/// <summary>
	/// Parks the local character at a far-off position while this component exists, so only the
	/// viewed player's avatar sits at the page's position.
	/// </summary>
	void Awake () {
		GameObject obj = GameMain.instance.m_localCharGameObject;
		if(obj)
		{
			obj.transform.localPosition = new Vector3(1000.0f, 1000.0f, 1000.0f);
		}
	}

    public void Initialize(string name, string prePanel)
    {
        playerName = name;
        previousPanel = prePanel;
        // string.Equals is an ordinal, case-sensitive match against the local character's name, so
        // "Ann" and "ann" count as different players.
        if (name.Equals(GameMain.instance.GetLocalRoleData().char_name))
        {
            isSelf = true;
        }
        else
        {
            isSelf = false;
        }
    }

	/// <summary>
	/// Only the info and personality tabs have buttons to reset; any other curListType does
	/// nothing.
	/// </summary>
	public void ResetButtons()
	{
		switch(curListType)
		{
		case PersonalListType.LT_INFO:
			EnterPersonalInfo.instance.ResetButtons();
			break;
		case PersonalListType.LT_PERSONALITY:
			EnterPersonalPersonality.instance.ResetButtons();
			break;
		}
	}

	public void CreateRoleInfo()
	{
		// One's own page opened from the lobby shows the local character and builds no other avatar.
		if (GameMain.instance.m_otherCharGameObject != null)
		{
		GameMain.instance.AddOtherAvatar();

		// Whatever object m_otherCharGameObject holds after AddOtherAvatar is moved to the origin.
		GameMain.instance.m_otherCharGameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		}
		// Keeps playerName in step with the loaded profile, because flower and impression requests
		// send playerName.
		playerName = personalInfo.name;

		EventCenter.Instance.DispatchEvent("UpdatePersonalInfo", this, personalInfo);
	}

	/// <summary>
	/// Rebuilds the wish items from the current wishList; pPresentItemManager calls it after
	/// removing a gifted wish.
	/// </summary>
	public void UpdateWishlist()
	{
		CreateWishList.instance.CreateWishItems(instance.personalInfo.wishList);
	}

	public void StartEditName()
	{
		GameObject.Find ("Panel_info/name").transform.FindChild ("input").gameObject.SetActive (true);
		EnterPersonalInfo.instance.btn_modify.SetActive (false);
		EnterPersonalInfo.instance.btn_confirm.SetActive (true);
	}
	
	/// <summary>
	/// Only sends the rename request with the text in the "value" label; personalInfo.name is not
	/// changed here.
	/// </summary>
	public void CommitEditName()
	{
		GameObject.Find ("Panel_info/name").transform.FindChild ("input").gameObject.SetActive (false);
		EnterPersonalInfo.instance.btn_modify.SetActive (true);
		EnterPersonalInfo.instance.btn_confirm.SetActive (false);
		ProNetWorkMsg.ReqReName(GameObject.Find ("Panel_info/name").transform.FindChild ("value").GetComponent<UILabel>().text);
	}
	
	public void StartEditTips()
	{
		GameObject.Find ("Panel_personality/tips").transform.FindChild ("sprite_input").gameObject.SetActive (true);
		GameObject.Find ("Panel_personality/tips").transform.FindChild ("label_input").gameObject.SetActive (true);
		GameObject.Find ("Panel_personality/tips").transform.FindChild ("Label").gameObject.SetActive (false);
		EnterPersonalPersonality.instance.btn_modify_tips.SetActive (false);
		EnterPersonalPersonality.instance.btn_confirm_tips.SetActive (true);
		EnterPersonalPersonality.instance.btn_cancel_tips.SetActive (true);
	}
	
	/// <summary>
	/// The input stays open until Handle_Change_Tips closes it and hides the waiting panel.
	/// </summary>
	public void CommitEditTips()
	{
		PanelManager.instance.showWaitingPanel(LanguageUtil.getText("loading"), 30, null, string.Empty);
		ProNetWorkMsg.ReqChangeTips(uUtils.toSBC(m_tipsInputLabel.text));
	}
	//--------------mood
	public void StartEditMood()
	{
		GameObject.Find ("Panel_personality/mood").transform.FindChild ("sprite_input").gameObject.SetActive (true);
		GameObject.Find ("Panel_personality/mood").transform.FindChild ("label_input").gameObject.SetActive (true);
		GameObject.Find ("Panel_personality/mood").transform.FindChild ("mood1").gameObject.SetActive (false);
		GameObject.Find ("Panel_personality/mood").transform.FindChild ("mood2").gameObject.SetActive (false);
		EnterPersonalPersonality.instance.btn_modify_mood.SetActive (false);
		EnterPersonalPersonality.instance.btn_confirm_mood.SetActive (true);
		EnterPersonalPersonality.instance.btn_cancel_mood.SetActive (true);
	}
	
	public void CommitEditMood()
	{
		PanelManager.instance.showWaitingPanel(LanguageUtil.getText("loading"), 30, null, string.Empty);
		ProNetWorkMsg.ReqAddMood(uUtils.toSBC(m_moodLabel.text));
	}

	/// <summary>
	/// Without the flower item only a bottom tip is shown and nothing is sent; the reply goes to
	/// Handle_Flowers.
	/// </summary>
	public void SentFlower()
	{
		if(GameMain.instance.GetItemManage().GetPlayerIsOwnItem(ITEM_FLOWER_ID))
			ProNetWorkMsg.ReqFlowers(instance.playerName);
		else
			PanelManager.instance.ShowBottomTips(LanguageUtil.getText("gift_flower_fail"));
	}
	
	/// <summary>
	/// Checks locally, in this order, the same cases the server reports to Handle_Impress, and uses
	/// the same tip texts. Case 2: four or more impressions already exist. Case 3: the viewed
	/// player lacks either the attention or the fans relation. Case 4: the local player already
	/// wrote one. Example: with three impressions, both relations, and no entry by the local name,
	/// res stays 0 and the input opens.
	/// </summary>
	public void StartEditImpress()
	{
		Debug.Log ("----------------");
		int res = 0;
		Debug.Log (instance.personalInfo.impressList.Count);
		if(instance.personalInfo.impressList.Count >= 4)
		{
			res = 2;
		}
		else if(!CreateSocialityList.HasRelation(instance.playerName, CreateSocialityList.SocialityRelation.SR_Attention)
		        || !CreateSocialityList.HasRelation(instance.playerName, CreateSocialityList.SocialityRelation.SR_Fans))
		{
			res = 3;
		}
		else
		{
			foreach(var impressInfo in instance.personalInfo.impressList)
			{
				Debug.Log (impressInfo.name);
				Debug.Log (GameMain.instance.GetLocalRoleData().char_name);
				if(impressInfo.name == GameMain.instance.GetLocalRoleData().char_name)
				{
					res = 4;
					break;
				}
			}
		}
        switch(res)
        {
        case 2:
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("discuss_exceed_limit"));
            return;
        case 3:
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("discuss_fail_friend"));
            return;
        case 4:
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("discuss_fail_repeat"));
            return;
        }
		GameObject.Find ("Panel_personality/impress").transform.FindChild ("sprite_input").gameObject.SetActive (true);
		GameObject.Find ("Panel_personality/impress").transform.FindChild ("label_input").gameObject.SetActive (true);
		EnterPersonalPersonality.instance.btn_modify_impress.SetActive (false);
		EnterPersonalPersonality.instance.btn_confirm_impress.SetActive (true);
		EnterPersonalPersonality.instance.btn_cancel_impress.SetActive (true);
	}
	
	public void CommitEditImpress()
	{
		// An empty text sends nothing and shows no waiting panel.
		if(m_impressLabel.text == string.Empty) return;

		PanelManager.instance.showWaitingPanel(LanguageUtil.getText("loading"), 30, null, string.Empty);
		ProNetWorkMsg.ReqAddImpress(instance.playerName, uUtils.toSBC(m_impressLabel.text));
	}

	public void CancelEditImpress()
	{
		GameObject.Find ("Panel_personality/impress").transform.FindChild ("sprite_input").gameObject.SetActive (false);
		GameObject.Find ("Panel_personality/impress").transform.FindChild ("label_input").gameObject.SetActive (false);
		EnterPersonalPersonality.instance.btn_modify_impress.SetActive (true);
		EnterPersonalPersonality.instance.btn_confirm_impress.SetActive (false);
		EnterPersonalPersonality.instance.btn_cancel_impress.SetActive (false);
	}

	public void CancelEditMood()
	{
		GameObject.Find ("Panel_personality/mood").transform.FindChild ("sprite_input").gameObject.SetActive (false);
		GameObject.Find ("Panel_personality/mood").transform.FindChild ("label_input").gameObject.SetActive (false);
		GameObject.Find ("Panel_personality/mood").transform.FindChild ("mood1").gameObject.SetActive (true);
		GameObject.Find ("Panel_personality/mood").transform.FindChild ("mood2").gameObject.SetActive (true);
		EnterPersonalPersonality.instance.btn_modify_mood.SetActive (true);
		EnterPersonalPersonality.instance.btn_confirm_mood.SetActive (false);
		EnterPersonalPersonality.instance.btn_cancel_mood.SetActive (false);
	}

	public void CancelEditTips()
	{
		GameObject.Find ("Panel_personality/tips").transform.FindChild ("sprite_input").gameObject.SetActive (false);
		GameObject.Find ("Panel_personality/tips").transform.FindChild ("label_input").gameObject.SetActive (false);
		GameObject.Find ("Panel_personality/tips").transform.FindChild ("Label").gameObject.SetActive (true);
		EnterPersonalPersonality.instance.btn_modify_tips.SetActive (true);
		EnterPersonalPersonality.instance.btn_confirm_tips.SetActive (false);
		EnterPersonalPersonality.instance.btn_cancel_tips.SetActive (false);
	}

	/// <summary>
	/// Reads the reply fields strictly in the sender's order; reading one field out of place shifts
	/// every later read. Since instance is never null, the fields land in instance.personalInfo.
	/// </summary>
	public static void Handle_Personal_Info(ref LorbeVioBuffer msg)
	{
		PersonalSocialityInfo personInfo = null;
		if(instance != null)
		{
			personInfo = instance.personalInfo;
		}
		else
		{
			personInfo = new PersonalSocialityInfo();
		}
		msg.getUInt32(ref personInfo.guid);
		msg.getString(ref personInfo.name);
		msg.getString(ref personInfo.tips);
		msg.getInt32(ref personInfo.iconId);
		msg.getUInt32(ref personInfo.attention);
		msg.getInt8(ref personInfo.sex);
		msg.getInt8(ref personInfo.level);
		msg.getInt64(ref personInfo.exp);
		msg.getUInt32(ref personInfo.pop);
		// The partner text is not part of this reply and is always set to the localized single
		// text.
		personInfo.mate = LanguageUtil.getText("single_noble");
		
		string moodTemp = string.Empty;
		msg.getString(ref moodTemp);
		// SetMood, SetWish and setUserData write straight into instance.personalInfo.
		SetMood(moodTemp);
		
		string equipItems = string.Empty;
		msg.getString(ref equipItems);
		// SetAvatar destroys and rebuilds the viewed player's avatar from the equipped-item
		// string.
		SetAvatar(equipItems, personInfo.sex);
		
		string wishTemp = string.Empty;
		msg.getString(ref wishTemp);
		SetWish(wishTemp);

		string dataStr = string.Empty;
		msg.getString(ref dataStr);
		setUserData(dataStr);
		
		
		int visitorSize = 0;
		msg.getInt32(ref visitorSize);
		personInfo.vistorList.Clear();
		uint localGuid = GameMain.instance.GetLocalRoleData().char_guid;
		// Only records that the local player is among the visitors; the sort moves entries, so the
		// entry is found again by guid before removal.
		int myIndex = -1;
		for(int i = 0; i < visitorSize; i ++)
		{
			VistorInfo visitorInfo = new VistorInfo();
			msg.getUInt32(ref visitorInfo.guid);
			if(visitorInfo.guid == localGuid)
			{
				myIndex = i;
			}
			msg.getString(ref visitorInfo.name);
			msg.getInt32(ref visitorInfo.iconId);
			msg.getInt8(ref visitorInfo.sex);
			msg.getInt32(ref visitorInfo.time);
			personInfo.vistorList.Add(visitorInfo);
		}
		// Sorts oldest first by time. Equal times compare as equal, so ties have no fixed order.
		personInfo.vistorList.Sort(delegate(VistorInfo visitor1, VistorInfo visitor2) {
			return visitor1.time.CompareTo(visitor2.time);
		});
		// When viewing one's own page, the local player's own visit is dropped. Only the first
		// entry with that guid is removed.
		if(myIndex > -1 && instance.isSelf)
		{
			personInfo.vistorList.RemoveAt(personInfo.vistorList.FindIndex(visitor => visitor.guid == localGuid));
		}

		int impressSize = 0;
		msg.getInt32(ref impressSize);
		personInfo.impressList.Clear();
		for(int i = 0; i < impressSize; i ++)
		{
			ImpressInfo impressInfo = new ImpressInfo();
			msg.getUInt32(ref impressInfo.guid);
			msg.getString(ref impressInfo.name);
			msg.getString(ref impressInfo.impress);
			personInfo.impressList.Add(impressInfo);
		}
		
		// Publishes the filled profile so the page redraws.
		instance.CreateRoleInfo();

	}

	/// <summary>
	/// The personal-info reply is read by pDataLib.receiveData (the layout above lacks the login,
	/// channel, location and stage fields). The page it filled is taken from there: the info, the
	/// lists (the wish list is built by its tab's button) and the listeners of "UpdatePersonalInfo";
	/// the avatar is pDataLib's.
	/// </summary>
	public static void Handle_Personal_Info(pDataLib data)
	{
		instance.playerName = data.m_name;
		instance.isSelf = data.m_isSelf;
		PersonalSocialityInfo personInfo = instance.personalInfo;
		personInfo.guid = data.m_guid;
		personInfo.name = data.m_name;
		personInfo.tips = data.m_tips;
		personInfo.iconId = data.m_portraitId;
		personInfo.attention = data.m_attention;
		personInfo.sex = data.m_gender;
		personInfo.level = data.m_level;
		personInfo.exp = data.m_exp;
		personInfo.pop = data.m_pop;
		personInfo.mate = data.m_mate;
		personInfo.band = data.m_band;
		personInfo.postion = data.m_location;
		personInfo.dancingSkill = (uint)data.m_dancingSkill;
		// Cleared first because SetMood only writes the slots its input fills. A one-entry mood
		// would otherwise leave an older mood2 on screen.
		personInfo.mood1 = personInfo.moodTime1 = personInfo.mood2 = personInfo.moodTime2 = string.Empty;
		SetMood(data.m_mood);
		SetWish(data.m_wishes);
		personInfo.vistorList.Clear();
		// Guests keep pDataLib's order here; this path neither sorts them nor drops the viewer.
		foreach (pDataLib.Guest guest in data.m_guestList)
		{
			VistorInfo visitorInfo = new VistorInfo();
			visitorInfo.guid = guest.m_guid;
			visitorInfo.name = guest.m_name;
			visitorInfo.iconId = guest.m_portraitId;
			visitorInfo.sex = guest.m_gender;
			visitorInfo.time = guest.m_visitTime;
			personInfo.vistorList.Add(visitorInfo);
		}
		personInfo.impressList.Clear();
		foreach (pDataLib.Impress impress in data.m_impressList)
		{
			ImpressInfo impressInfo = new ImpressInfo();
			impressInfo.guid = impress.m_guid;
			impressInfo.name = impress.m_name;
			impressInfo.impress = impress.m_impress;
			personInfo.impressList.Add(impressInfo);
		}

		// Each list is rebuilt only if its component currently exists.
		if (EnterPersonalPersonality.instance != null)
		{
			EnterPersonalPersonality.instance.ResetButtons();
		}
		if (CreateVistorList.instance != null)
		{
			CreateVistorList.instance.CreateVistorItems(personInfo.vistorList);
		}
		if (CreateImpressList.instance != null)
		{
			CreateImpressList.instance.CreateImpressItems(personInfo.impressList);
		}
		EventCenter.Instance.DispatchEvent("UpdatePersonalInfo", instance, personInfo);
	}
	
	/// <summary>
	/// An empty string leaves the mood fields as they were. With one ';' entry only mood1 is set.
	/// With two entries the second fills mood1 and the first fills mood2; for example "a,t1;b,t2"
	/// gives mood1 from "b,t2" and mood2 from "a,t1". Three or more entries set nothing.
	/// </summary>
	private static void SetMood(string moodTemp)
	{
		if(moodTemp != string.Empty && instance)
		{
			// RemoveEmptyEntries means a trailing or doubled ';' does not count as an entry.
			string[] newStrs = moodTemp.Split(new string[]{";"}, StringSplitOptions.RemoveEmptyEntries);
			if(newStrs.Length == 1)
			{
				if(newStrs[0] != string.Empty)
				{
					// The text ends at the last comma, so a text holding commas is kept whole.
					string moodTime;
					instance.personalInfo.mood1 = PersonalInfoProxy.ParseMood(newStrs[0], out moodTime);
					instance.personalInfo.moodTime1 = moodTime;
				}
			}
			else if(newStrs.Length == 2)
			{
				if(newStrs[1] != string.Empty)
				{
					string moodTime;
					instance.personalInfo.mood1 = PersonalInfoProxy.ParseMood(newStrs[1], out moodTime);
					instance.personalInfo.moodTime1 = moodTime;
				}
				if(newStrs[0] != string.Empty)
				{
					string moodTime;
					instance.personalInfo.mood2 = PersonalInfoProxy.ParseMood(newStrs[0], out moodTime);
					instance.personalInfo.moodTime2 = moodTime;
				}
			}
		}
	}
	
	/// <summary>
	/// Builds a Role from ';'-separated item ids and rebuilds m_otherCharGameObject from it,
	/// destroying the previous one first. A suit id is expanded into its parts. For a slot with
	/// several items, the last one applied wins.
	/// </summary>
	private static void SetAvatar(string equipItems, byte sex)
	{
		if(GameMain.instance.m_otherCharGameObject != null)
		{
			Destroy(GameMain.instance.m_otherCharGameObject);
		}
		CharacterData charcterData = null;
		Role role = new Role();
		role.sex = sex;
		// The default parts for this sex fill slots the equipped list leaves empty.
		List<uint> defaultSuits = SuitConfig.GetDefaultSuits(sex);

		if (null != equipItems)
		{
			// Split with None keeps empty entries, so "5;7;" has three entries. The count check
			// below includes such empties.
			string[] newStrs = equipItems.Split(new string[] { ";" }, StringSplitOptions.None);
			foreach (string str in newStrs)
			{
				if(str != string.Empty)
				{
					if(AssetData.GetRealItemType(uint.Parse(str)) == InventoryClothesType.Suit)
					{
						List<uint> suitParts = SuitConfig.GetSuitData(uint.Parse(str));
						foreach(uint suitpart in suitParts)
						{
							SetAvatarItem(AssetData.GetRealItemType(suitpart), uint.Parse(suitpart.ToString()), ref role);
						}
					}
					else
					{
						SetAvatarItem(AssetData.GetRealItemType(uint.Parse(str)), uint.Parse(str), ref role);
					}
				}
			}

			// Only when the entry count differs from the default count are missing slots looked
			// for. Example: with five defaults and "h;c", the three default types not covered by h
			// or c are added.
			if(newStrs.Length != defaultSuits.Count)
			{
				List<uint> lackAvatar = new List<uint>();
				FindEmptyAvatarPart(newStrs,defaultSuits,ref lackAvatar);
				foreach(uint avatarpart in lackAvatar)
				{
					SetAvatarItem(AssetData.GetRealItemType(avatarpart), avatarpart, ref role);
				}
			}

			// Creates the character from the finished role and places it.
			GameMain.instance.UpdateCharacterData(ref GameMain.instance.m_otherCharGameObject, ref role, ref charcterData);
			GameMain.instance.m_otherCharGameObject.transform.localPosition = new Vector3(-0.5f, -0.05f, 0.0f);
			DynamicLoadingAnimation dla = GameMain.instance.m_otherCharGameObject.GetComponentInChildren<DynamicLoadingAnimation>();
			dla.ChangeAnimClip(DynamincLoadAnimType.GamePersonalSpace,sex);
			UnityEngine.Animation anim = GameMain.instance.m_otherCharGameObject.GetComponentInChildren<Animation>();
			if(null != anim)
			{
				// Entry 1 of the game defines is a ';' list of idle clip paths indexed by sex.
				string defines = GameDefine.GetGameDefine(1);
				string[] aniClipPath = defines.Split(new char[]{';'});
				anim.Play(aniClipPath[(int)sex], PlayMode.StopAll);
				anim.wrapMode = WrapMode.Loop;
			}
		}
		else
		{
			// With null input only the local role gets default parts; UpdateCharacterData is not
			// called and no new avatar is built.
			foreach(uint defaultAvatar in defaultSuits)
			{
				SetAvatarItem(AssetData.GetRealItemType(defaultAvatar), defaultAvatar, ref role);
			}
		}
	}
	
	/// <summary>
	/// Appends to emptyAvatars each default id whose clothing type no entry in items covers.
	/// </summary>
	private static void FindEmptyAvatarPart(string[] items, List<uint> defaultAvatar,ref List<uint> emptyAvatars)
	{
		foreach(uint avatarID in defaultAvatar)
		{
			if(HasThisAvatar(avatarID,items))
			{
				continue;
			}
			else
			{
				emptyAvatars.Add(avatarID);
			}
		}
	}
	
	/// <summary>
	/// A type counts as present when an entry has that type directly or is a suit with a piece of
	/// that type. Empty entries are skipped; any other entry must parse as an unsigned integer.
	/// </summary>
	private static bool HasThisAvatar(uint id, string[] items)
	{
		InventoryClothesType type = AssetData.GetRealItemType(id);
		for(int i=0; i<items.Length; i++)
		{
			if(string.IsNullOrEmpty(items[i]))
			{
				continue;
			}
			uint tempID = uint.Parse(items[i]);
			InventoryClothesType temptype = AssetData.GetRealItemType(tempID);
			if(type == temptype)
				return true;
			if(temptype == InventoryClothesType.Suit)
			{
				foreach(uint piece in SuitConfig.GetSuitData(tempID))
				{
					if(AssetData.GetRealItemType(piece) == type)
						return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Writes itemID into the Role field for its clothing type; types without a case, such as Suit,
	/// are ignored.
	/// </summary>
	private static void SetAvatarItem(InventoryClothesType curType, uint itemID, ref Role newRole)
	{
		switch(curType)
		{
		case InventoryClothesType.Hair:
			newRole.hair_item_id = itemID;
			break;
		case InventoryClothesType.Face:
			newRole.face_item_id = itemID;
			break;
		case InventoryClothesType.Clothes:
			newRole.cloth_item_id = itemID;
			break;
		case InventoryClothesType.Trousers:
			newRole.trouses_item_id = itemID;
			break;
		case InventoryClothesType.Shose:
			newRole.shoes_item_id = itemID;
			break;
		case InventoryClothesType.Wing:
			newRole.wing_item_id = itemID;
			break;
		case InventoryClothesType.LeftInHand:
			newRole.leftstaff_item_id = itemID;
			break;

		case InventoryClothesType.Mask:
			newRole.mask_item_id = itemID;
			break;
		case InventoryClothesType.Stockings:
			newRole.stockings_item_id = itemID;
			break;
		case InventoryClothesType.BodyEffect:
			newRole.bodyEffect_item_id = itemID;
			break;
		case InventoryClothesType.FootEffect:
			newRole.footEffect_item_id = itemID;
			break;
		case InventoryClothesType.WristEffect:
			newRole.wristEffect_item_id = itemID;
			break;
		case InventoryClothesType.RightInHand:
			newRole.rightstaff_item_id = itemID;
			break;
		case InventoryClothesType.UpHead:
			newRole.uphead_item_id = itemID;
			break;
		case InventoryClothesType.Shoulder:
			newRole.shoulder_item_id = itemID;
			break;
		case InventoryClothesType.Hand:
			newRole.hand_item_id = itemID;
			break;

		default:
			break;
		}
	}
	
	/// <summary>
	/// Replaces the wish list with the shop items whose ids appear in the ';' list, keeping their
	/// order. An empty string leaves the list empty.
	/// </summary>
	private static void SetWish(string wishTemp)
	{
		instance.personalInfo.wishList.Clear();
		if(wishTemp != string.Empty)
		{
			instance.personalInfo.wishList.Clear();
			string[] wishStrs = wishTemp.Split(new string[]{";"}, 
			                                   StringSplitOptions.RemoveEmptyEntries);
			foreach(string tempkey in wishStrs)
			{
				if(tempkey == string.Empty)
				{	
					continue;
				}
				// Each id is parsed with Convert.ToUInt32 and looked up in the shop item table;
				// only non-null results are added.
				AssetData tempWish = GameMain.instance.m_localGameData.allShopItemList[System.Convert.ToUInt32(tempkey)];
				if(tempWish != null)
				{
					instance.personalInfo.wishList.Add(tempWish);
				}
			}
		}
	}
	
	/// <summary>
	/// Only the first ';' field is used, parsed as the dancing skill. An empty string or "''"
	/// leaves the skill unchanged.
	/// </summary>
	private static void setUserData(string dataStr)
	{
		if(dataStr != string.Empty && dataStr != "''")
		{
			if(instance == null)
			{
				return;
			}
			string[] dataStrs = dataStr.Split(new string[]{";"},
			                                  StringSplitOptions.None);
			instance.personalInfo.dancingSkill = uint.Parse(dataStrs[0]);
		}
	}
	
	/// <summary>
	/// The pop count is only present, and read, when the flower went to the profile being shown.
	/// The reply reaches pDataLib.HandleFlowers first, which shows the success tip.
	/// </summary>
	public static void Handle_Flowers(ref LorbeVioBuffer msg)
	{
		PersonalSocialityInfo personInfo = instance.personalInfo;
		string tempName = string.Empty;
		msg.getString(ref tempName);
		if(tempName.Equals(personInfo.name))
		{
			msg.getUInt32(ref personInfo.pop);
		}
		// Listeners get "FlowerUpdated" even when the flower went to someone else. The page itself
		// redraws only while "PersonalCenterPanelNew" is showing.
		EventCenter.Instance.DispatchEvent("FlowerUpdated", null, null);
		if (PanelManager.instance.IsPanelShowing("PersonalCenterPanelNew"))
		{
			instance.CreateRoleInfo();
		}

	}

	/// <summary>
	/// The new tips text always goes into the local role data. The page is updated only while
	/// "PersonalCenterPanel" is showing and one's own profile is open.
	/// </summary>
	public static void Handle_Change_Tips(ref LorbeVioBuffer msg)
	{
		msg.getString(ref GameMain.instance.GetLocalRoleData().tips);
		Debug.Log(GameMain.instance.GetLocalRoleData().tips);
		if(PanelManager.instance.IsPanelShowing("PersonalCenterPanel") && instance.isSelf)
		{
			GameObject.Find ("Panel_personality/tips").transform.FindChild ("sprite_input").gameObject.SetActive (false);
			GameObject.Find ("Panel_personality/tips").transform.FindChild ("label_input").gameObject.SetActive (false);
			GameObject.Find ("Panel_personality/tips").transform.FindChild ("Label").gameObject.SetActive (true);
			EnterPersonalPersonality.instance.btn_modify_tips.SetActive (true);
			EnterPersonalPersonality.instance.btn_confirm_tips.SetActive (false);
			EnterPersonalPersonality.instance.btn_cancel_tips.SetActive (false);
			instance.personalInfo.tips = GameMain.instance.GetLocalRoleData().tips;
			instance.CreateRoleInfo();
			PanelManager.instance.HidePanel("WaitingPanel");
		}
	}
	/// <summary>
	/// An empty reply is ignored. Otherwise, only while "PersonalCenterPanelNew" is showing one's
	/// own profile, the input closes and the reply goes through SetMood.
	/// </summary>
	public static void Handle_Change_Mood(ref LorbeVioBuffer msg)
	{
		string msgMood = string.Empty;
		msg.getString(ref msgMood);
		if(msgMood == string.Empty)
		{
			return;
		}
		if(PanelManager.instance.IsPanelShowing("PersonalCenterPanelNew") && instance.isSelf)
		{
			GameObject.Find ("Panel_personality/mood").transform.FindChild ("sprite_input").gameObject.SetActive (false);
			GameObject.Find ("Panel_personality/mood").transform.FindChild ("label_input").gameObject.SetActive (false);
			GameObject.Find ("Panel_personality/mood").transform.FindChild ("mood1").gameObject.SetActive (true);
			GameObject.Find ("Panel_personality/mood").transform.FindChild ("mood2").gameObject.SetActive (true);
			EnterPersonalPersonality.instance.btn_modify_mood.SetActive (true);
			EnterPersonalPersonality.instance.btn_confirm_mood.SetActive (false);
			EnterPersonalPersonality.instance.btn_cancel_mood.SetActive (false);
			SetMood(msgMood);
			instance.CreateRoleInfo();
			PanelManager.instance.HidePanel("WaitingPanel");
		}
	}

	/// <summary>
	/// Reads the result code first. If the page is not showing, it stops before reading the
	/// impression text.
	/// </summary>
	public static void Handle_Impress(ref LorbeVioBuffer msg)
	{
		byte res = 0;
		msg.getInt8(ref res);
		if(!PanelManager.instance.IsPanelShowing("PersonalCenterPanelNew")) return;

		PanelManager.instance.HidePanel("WaitingPanel");
		// Codes 2, 3 and 4 show their tip and stop. Every other code goes on to read the new
		// impression, and only code 1 shows the success tip.
		if(res == 1)
        {
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("discuss_success"));
        }
		else
		{
			if(res == 2)
            {
                PanelManager.instance.ShowBottomTips(LanguageUtil.getText("discuss_exceed_limit"));
                return;
            }
            if(res == 3)
            {
                PanelManager.instance.ShowBottomTips(LanguageUtil.getText("discuss_fail_friend"));
                return;
            }
            if(res == 4)
            {
                PanelManager.instance.ShowBottomTips(LanguageUtil.getText("discuss_fail_repeat"));
                return;
            }
		}

		ImpressInfo newImpress = new ImpressInfo();
		// The impression text comes before the writer's name in the reply.
		msg.getString(ref newImpress.impress);
		msg.getString(ref newImpress.name);
		Debug.Log(res);
		Debug.Log(newImpress.name);
		Debug.Log(newImpress.impress);

		GameObject.Find ("Panel_personality/impress").transform.FindChild ("sprite_input").gameObject.SetActive (false);
		GameObject.Find ("Panel_personality/impress").transform.FindChild ("label_input").gameObject.SetActive (false);
		EnterPersonalPersonality.instance.btn_modify_impress.SetActive (true);
		EnterPersonalPersonality.instance.btn_confirm_impress.SetActive (false);
		EnterPersonalPersonality.instance.btn_cancel_impress.SetActive (false);
		
		// Appended locally, so StartEditImpress's limit and repeat checks see it without a reload.
		instance.personalInfo.impressList.Add(newImpress);
		instance.CreateRoleInfo();
	}
	
	void OnDisable()
	{
		if(stage)
			Destroy(stage);
	}
}
