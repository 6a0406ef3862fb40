/*
 * Fills one row of a multiplayer result list from a PlayerInfo. The row whose guid matches the
 * local character shows the local player's own counters, account portrait, rank particle effect
 * and new-record badge. That row also saves those counters as the local result for the music.
 * Other rows show the values carried in PlayerInfo, plus an add-friend button when no follow
 * relation exists. Two methods switch the row between its score view and its detail view.
 */
using UnityEngine;
using System;

public class dgMultiResultItem : MonoBehaviour 
{
    public UISprite m_rankSprite;
	public UISprite m_selectedSprite;

    public GameObject m_dataGO;
    public GameObject m_scoreGO;

	public ParticleSystem m_firstRankPS;
	public ParticleSystem m_secondRankPS;
	public ParticleSystem m_thirdRankPS;
    public PortraitController m_portraitController;
	public UITexture m_portraitFrameTex;
	public UILabel m_nameLabel;
	public GameObject m_addButton;
	
    public UILabel m_scoreLable;
    public UISprite m_newSprite;
    public UILabel m_comboLabel;
    public UILabel m_perfectLabel;
    public UILabel m_greatLabel;
    public UILabel m_goodLabel;
    public UILabel m_missLabel;
    public UILabel m_rateLabel;
	public UISprite m_allcomboSprite;
	public UISprite m_masterSprite;
    private PlayerInfo m_playerInfo;
    public void SetItemData(PlayerInfo playerInfo)
    {
        m_playerInfo = playerInfo;

		// This flag marks the local player's row and is tested again by the branches below.
		m_selectedSprite.enabled = m_playerInfo.m_guid == GameMain.instance.m_localCharGUID;
		
        // The rank number doubles as the sprite name, so rank 2 uses sprite "2"; MakePixelPerfect
        // then resizes the sprite to its native size.
        m_rankSprite.spriteName = m_playerInfo.m_selfRank.ToString();
        m_rankSprite.MakePixelPerfect();

		if(m_selectedSprite.enabled)
		{
			ParticleSystem curPS = null;
			// Only ranks 1 to 3 get an effect; the copy is placed next to the rank sprite under
			// the same parent.
			if(m_playerInfo.m_selfRank == 1)
			{
				curPS = Instantiate(m_firstRankPS) as ParticleSystem;
			}else if(m_playerInfo.m_selfRank == 2)
			{
				curPS = Instantiate(m_secondRankPS) as ParticleSystem;
			}else if(m_playerInfo.m_selfRank == 3)
			{
				curPS = Instantiate(m_thirdRankPS) as ParticleSystem;
			}
			if(curPS != null)
			{
				curPS.transform.parent = m_rankSprite.transform.parent;
				curPS.transform.localScale = Vector3.one;
				curPS.transform.localPosition = m_rankSprite.transform.localPosition;
				curPS.Play(true);
			}
		}
		
		if(m_selectedSprite.enabled)
		{
			m_nameLabel.text = LanguageUtil.getText("me");
			m_scoreLable.text = gStaticFun.GetSelfScore().ToString();
			
			//头像
            dLocalAccountList.AccountInfo defaultAccount = dLocalAccountList.getInstance().getDefaultAccount();
            m_portraitController.changeIcon(defaultAccount.m_gender,defaultAccount.m_portraitId,defaultAccount.m_photoName);
			// Gender 0 and 1 each pick a frame texture; any other value leaves the current
			// texture.
			if(defaultAccount.m_gender == 0)
			{
				m_portraitFrameTex.mainTexture = ResManager.Load("Atlases/MultiPlayerEnding/ge_ren_xiang_kuang_nan") as Texture2D;
			}
			else if(defaultAccount.m_gender == 1)
			{
				m_portraitFrameTex.mainTexture = ResManager.Load("Atlases/MultiPlayerEnding/ge_ren_xiang_kuang_woman") as Texture2D;
			}
			
			// This check runs before UpdateLocalMusicData saves the result at the end, so it
			// compares against the previous best.
			m_newSprite.enabled = SaveLocalMusicResult.getInstance.CheckNewRecord((uint)gStaticVarNew.instance.sMusicId, m_playerInfo.m_score);
			
			m_addButton.SetActive(false);
		}
		else
		{
			m_nameLabel.text = m_playerInfo.m_name;
			m_scoreLable.text = m_playerInfo.m_score.ToString();
			
			//头像
			m_portraitController.loadPortraitWithId(m_playerInfo.m_guid,m_playerInfo.m_gender,m_playerInfo.m_portraitId);
			if(m_playerInfo.m_gender == 0)
			{
				m_portraitFrameTex.mainTexture = ResManager.Load("Atlases/MultiPlayerEnding/ge_ren_xiang_kuang_nan") as Texture2D;
			}
			else if(m_playerInfo.m_gender == 1)
			{
				m_portraitFrameTex.mainTexture = ResManager.Load("Atlases/MultiPlayerEnding/ge_ren_xiang_kuang_woman") as Texture2D;
			}
			
			m_newSprite.enabled = false;
			
			// The button shows only when the player is not already followed.
			m_addButton.SetActive(!CreateSocialityList.HasRelation(m_playerInfo.m_name,CreateSocialityList.SocialityRelation.SR_Attention));
		}
		
		if(m_selectedSprite.enabled)
		{
			m_comboLabel.text = dgUIComboController.sInstance.m_max_PCombo.ToString();
        	m_perfectLabel.text = dgUIResultController.sInstance.m_perfectNum.ToString();
        	m_greatLabel.text = dgUIResultController.sInstance.m_greatNum.ToString();
        	m_goodLabel.text = dgUIResultController.sInstance.m_goodNum.ToString();
        	m_missLabel.text = dgUIResultController.sInstance.m_missNum.ToString();
			// The percent format multiplies by 100; for example, 0.954 shows as "95.4%".
			m_rateLabel.text = ExpConfig.iPrecisionRate.ToString("00.0%");
			
			m_allcomboSprite.enabled = 0 == dgUIResultController.sInstance.m_missNum;
			// The master badge needs a precision rate of 1, while all combo needs only zero
			// misses.
			m_masterSprite.enabled = Mathf.Approximately(ExpConfig.iPrecisionRate,1);
		}
		else
		{
        	m_comboLabel.text = m_playerInfo.m_maxPCombo.ToString();
        	m_perfectLabel.text = m_playerInfo.m_prefect.ToString();
        	m_greatLabel.text = m_playerInfo.m_great.ToString();
        	m_goodLabel.text = m_playerInfo.m_good.ToString();
        	m_missLabel.text = m_playerInfo.m_miss.ToString();
        	// A remote player's rate is m_accuray divided by m_controlIndex, shown as a percent
        	// with one decimal.
        	m_rateLabel.text = (m_playerInfo.m_accuray/m_playerInfo.m_controlIndex*100.0f).ToString("0.0")+"%";
			
			m_allcomboSprite.enabled = false;
			m_masterSprite.enabled = false;
		}	
		
		// The saved result comes from the local player's counters: only the local player's row saves it.
		if(m_selectedSprite.enabled)
			UpdateLocalMusicData();
	}
	
	#region 本地单机评价
	private void UpdateLocalMusicData()
	{
		LocalMusicResult LM = new LocalMusicResult();
		
		LM.mMusicID = (uint)gStaticVarNew.instance.sMusicId;
		LM.mGood = (uint)dgUIResultController.sInstance.m_goodNum;
		LM.mGreate =(uint)dgUIResultController.sInstance.m_greatNum;
		LM.mMaxCombo = (uint)dgUIComboController.sInstance.m_max_PCombo;
		LM.mMiss = (uint)dgUIResultController.sInstance.m_missNum;
		LM.mCritical = (uint)dgUIResultController.sInstance.m_criticalNum;
		LM.mPerfect = (uint)dgUIResultController.sInstance.m_perfectNum;
		LM.mAccuracy = uint.Parse((ExpConfig.iPrecisionRate*100.0f).ToString("0"));
		LM.mScore = (uint)gStaticFun.GetSelfScore();
		LM.mStarNum = (ushort)gStaticFun.GetStarNum();
		
		// Master means no miss, good or great, and all combo means no miss; every branch sets both
		// flags.
		if(LM.mMiss == 0 && LM.mGood == 0 && LM.mGreate == 0)
		{
			LM.mAllMaster = true;
			LM.mAllCombo = true;
		}
		else if(LM.mMiss == 0)
		{
			LM.mAllMaster = false;
			LM.mAllCombo = true;
		}
		else
		{
			LM.mAllMaster = false;
			LM.mAllCombo = false;
		}
		
		LM.mIsLocked = false;
		// Ticks are 100 ns units, so this stores the time in 100-second steps.
		LM.mSaveTime = int.Parse((System.DateTime.Now.Ticks/1000000000).ToString("0"));
		
		SaveLocalMusicResult.getInstance.AddMusicResult(LM,LM.mMusicID);
	}	
	#endregion
	
	/// <summary>
	/// Sets the score state.
	/// </summary>
    public void setScoreState()
    {
        // Each of the two methods activates one view and hides the other.
        m_scoreGO.SetActive(true);
        m_dataGO.SetActive(false);
    }

	/// <summary>
	/// Sets the data state.
	/// </summary>
    public void setDataState()
    {
        m_scoreGO.SetActive(false);
        m_dataGO.SetActive(true);
    }
	
	private void OnClickAddFriend(GameObject go)
	{
		// Sends the follow request by name, hides the button, then mails the player's guid.
		ProNetWorkMsg.ReqAttention(m_playerInfo.m_name);
		m_addButton.SetActive(false);
		csInterective.instance.sendMail(csInterective.ADD_FRIEND_ID, m_playerInfo.m_guid);
	}
}
