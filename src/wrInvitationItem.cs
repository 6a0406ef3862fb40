/*
 * Drives one row of the waiting-room list, which serves either as a room member entry or as a
 * friend invitation entry. InitTeamMember and InitInvitation set up the row and buttonState.
 * OnClick uses buttonState either to send an invite request or to report the selection to the
 * player list. Member rows show ready, missing-song or selected state. When the local room master
 * selects another player, a kick button appears, and it goes through a confirmation box before the
 * kick request is sent.
 */
using UnityEngine;

public class wrInvitationItem : MonoBehaviour 
{
	public UILabel m_nameLabel;
	public UISlicedSprite m_gender;

	public uint m_guid;		//guid
	public string m_name;	//昵称
	public byte m_sex;		//性别
	
	public GameObject m_SeletedState;
	
	public WaitRoomPlayers m_playerManger;
	public WaittingroomPanel m_firendManger;
	
	public GameObject mkickButton;

	public UISlicedSprite mReady;
	
	public UISprite mDownLoading;
	
	public UISprite mNotHave;
	
	/// <summary>
	/// 1 for a member row, 2 for an invitation row; each Init method sets its value.
	/// </summary>
	int buttonState = 1;
	
	void OnClick()
	{
		if (buttonState == 2)
		{
			ProNetWorkMsg.ReqInviteUser(m_guid);
			m_firendManger.ShowPanel();
		}
		else
		{
			m_playerManger.OnSelectedPlayer(gameObject);
		}
	}
	
	public void InitTeamMember( uint guid, string name, WaitRoomPlayers curPlayer, bool isReady )
	{
		m_SeletedState.SetActiveRecursively(false);
		byte readyGender = GetPlayerGender(guid);
		
		CheckPlayerState(guid, isReady);
				
		mkickButton.gameObject.SetActiveRecursively(false);
		m_playerManger = curPlayer;
		m_guid = guid;
		m_nameLabel.text = name;	
		
		// The room master gets the master icon instead of a gender icon.
		if (SceManager.sInstance.isRoomMaster(guid))
		{
			m_gender.spriteName = "master";
		}
		else
		{
			// A sex value of 1 shows as female; any other value shows as male.
			m_gender.spriteName = readyGender == 1 ? "female" : "male";
		}	
		
		buttonState = 1;
		UIPanel tmpPanel = gameObject.GetComponent<UIPanel>();
		Destroy(tmpPanel);
	}
	
	/// <summary>
	/// Shows at most one of the ready and missing-song markers. The local player is checked only
	/// against their own purchases. Other players pass if purchase data held for them includes the
	/// song or the song is free. The ready marker appears only when the song passes and isReady is
	/// true.
	/// </summary>
	private void CheckPlayerState( uint guid, bool isReady )
	{
		mNotHave.gameObject.SetActiveRecursively(false);
		mReady.gameObject.SetActiveRecursively(false);
		mDownLoading.gameObject.SetActiveRecursively(false);
		
		if (guid == GameMain.instance.m_localCharGUID)
		{
			if (PurchaseMusicLib.getInstance.IsPurchasedMuisc((uint)gStaticVarNew.instance.sMusicId))
			{
				mReady.gameObject.SetActiveRecursively(isReady);
			}
			else
			{
				mNotHave.gameObject.SetActiveRecursively(true);
			}
		}
		else
		{
			if (GameData.instance.IsPlayerPurchasedMusic(guid, (uint)gStaticVarNew.instance.sMusicId) || PurchaseMusicLib.getInstance.IsFreeMusic((uint)gStaticVarNew.instance.sMusicId) )
			{
				mReady.gameObject.SetActiveRecursively(isReady);
			}
			else
			{
				mNotHave.gameObject.SetActiveRecursively(true);
			}
		}
	}
	
	public void InitInvitation( string name, byte gender, WaittingroomPanel curManager )
	{
		m_firendManger = curManager;
		
		m_SeletedState.SetActiveRecursively(false);
		mkickButton.SetActiveRecursively(false);
		mReady.gameObject.SetActiveRecursively(false);
		
		m_nameLabel.text = name;
		m_gender.spriteName = gender == 1 ? "female" : "male";
		buttonState = 2;
		
		mNotHave.gameObject.SetActiveRecursively(false);
		mDownLoading.gameObject.SetActiveRecursively(false);
		
		UIPanel tmpPanel = gameObject.GetComponent<UIPanel>();
		Destroy(tmpPanel);
	}
	
	public void OnSelectedItem()
	{	
		m_SeletedState.SetActiveRecursively(true);	
		// The kick button and target selection appear only when the local player is room master
		// and this row belongs to someone else.
		if( SceManager.sInstance.isRoomMaster(GameMain.instance.m_localCharGUID) && m_guid != GameMain.instance.m_localCharGUID)
		{
			mkickButton.SetActiveRecursively(true);				
			mReady.gameObject.SetActiveRecursively(false);
			
			SocialAnimControl.sInstance.SelectdTargetPlayer(m_guid);
		}
	}
	
	public void OnCanelSelected( bool isready)
	{
		// Restores the ready marker that OnSelectedItem hid.
		mReady.gameObject.SetActiveRecursively(isready);
		mkickButton.SetActiveRecursively(false);
		m_SeletedState.SetActiveRecursively(false);
	}
	
	private byte GetPlayerGender( uint guid )
	{
		if( guid == GameMain.instance.m_localCharGUID )
		{		
			return GameMain.instance.GetLocalRoleData().sex;
		}
		else
		{
			int member_count = GameMain.instance.m_InterCharDataList.Count;
			for( int i = 0;i < member_count;i++ )
			{
				InterCharacter inter_ch = (InterCharacter)GameMain.instance.m_InterCharDataList[i];
				if( inter_ch.guid == guid )
				{
					return (byte)inter_ch.InterCharData.RoleData.sex;
				}
			}
		}
		
		// Falls back to 1, shown as female, when the guid is neither the local player's nor found
		// in the interaction list.
		return 1;
	}
	
	public void OnClickKickPlayer(GameObject control)
	{
		ShowKickPlayerTips();
	}
	
	public void OnKickPlayer()
	{
		ProNetWorkMsg.ReqRoomKick( m_guid );
		Invoke("InvokeReCreatePlayer", 0.1f);
	}
	
	private void InvokeReCreatePlayer()
	{
		m_playerManger.CreatePlayerList();
	}
	
	public void ShowKickPlayerTips()
	{
		GameObject MessageBoxObj = PanelManager.instance.ShowPanel("MessageBoxPanel");
		MessageBoxPanelController MessageBoxPanel = MessageBoxObj.GetComponent<MessageBoxPanelController>();
		MessageBoxPanel.setMessage( string.Empty, string.Format(LanguageUtil.getText("waitingroom_master_delete_member"), GetPlayerName(m_guid)));
		// The Yes button names OnKickPlayer as a string, so renaming that method breaks the
		// confirmation.
		MessageBoxPanel.setYesButton("Yes", gameObject, "OnKickPlayer");
		MessageBoxPanel.setNoButton("No", null, string.Empty);
	}
	
	private string GetPlayerName( uint guid )
	{
		foreach( PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
		{
			if( info.m_guid == guid )
			{
				return info.m_name;
			}
		}
		
		// An unknown guid gives an empty name, which leaves the kick message with a blank where
		// the name goes.
		return string.Empty;
	}
	
	
	public void UpdateReadyState( bool isReady )
	{
		mReady.gameObject.SetActiveRecursively(isReady);
	}
}
