/*
 * Stage info panel for the push map. init(stageId) fills in the record badge, music details,
 * pass-condition text and power cost, draws the ranking list, then requests friend ranks. Play
 * stores the stage in dgDefine.PushMapStage, which mpPassCondition reads during play. It then
 * either starts the music after spending physical power or, when the music file is missing, opens
 * the download UI, whose completion calls back into OnDownLoadingOK. init must run before any
 * click so that m_stageId is valid.
 */
using UnityEngine;
using System.Collections.Generic;

public class mpStageInfoController : MonoBehaviour {

    public UISprite m_recordBgSprite;
    public UISprite m_recordTitleSprite;
    public UILabel m_levelLabel;
    public UILabel m_musicNameLable;
    public UILabel m_artistLabel;
    public UITexture m_musicIconTexture;
    public UILabel m_passConditionTitleLabel;
    public UILabel m_passConditionLabel;
    public UILabel m_physicalPowerLabel;
    public AudioClip m_enterAudio;
    public AudioClip m_checkAudio;
    public mpRankItemController m_rankItemPrefab;
    public Transform m_rankListTrans;

    /// <summary>
    /// Set by init and read by both play paths to find the stage again.
    /// </summary>
    private uint m_stageId;

    void OnClickClose(GameObject go)
    {
        PanelManager.instance.HidePanel(GetComponent<UIPanel>());
    }

    void OnClickPlay(GameObject go)
    {
        mpDataLib.Stage stage = mpDataLib.getInstance().m_stageDic[m_stageId];
        // The global stage is assigned before the file and power checks, so it changes even when
        // play does not start.
        dgDefine.PushMapStage = stage;

        Music music = GameData.instance.getMusicData(stage.m_musicId);
        if (!music.IsExistMusicFile)
        {
            NGUITools.PlaySound(m_checkAudio);

            if (AppInfo.HasNetwork)
            {
                // The download UI is given the method name "OnDownLoadingOK" and this GameObject,
                // so that string has to stay in step with the method's name.
                GameMain.instance.ShowDownLoadingUI(stage.m_musicId, new Vector3(0, 0, -100), "OnDownLoadingOK", gameObject);
            }
            else
            {
                GameMain.instance.MessageBox(LanguageUtil.getText("notice_offline3"));
            }
        }
        else
        {
            // The music is selected only if the power cost could be spent; on failure only the
            // check sound plays.
            if (PhysicalPowerController.expend(stage.m_physicalPowerCost))
            {
                GameMain.instance.OnSelecteMusic(stage.m_musicId, true);
                NGUITools.PlaySound(m_enterAudio);
            }
            else
            {
                NGUITools.PlaySound(m_checkAudio);
            }
        }
    }

    /// <summary>
    /// Checks the file again after the download. If the file is still missing, the loading panel is
    /// hidden and the check sound plays. If it is present, the same power-spend rule as OnClickPlay
    /// applies.
    /// </summary>
    public void OnDownLoadingOK()
    {
        mpDataLib.Stage stage = mpDataLib.getInstance().m_stageDic[m_stageId];
        Music music = GameData.instance.getMusicData(stage.m_musicId);
        if (music.IsExistMusicFile)
        {
            if (PhysicalPowerController.expend(stage.m_physicalPowerCost))
            {
                GameMain.instance.OnSelecteMusic(stage.m_musicId, true);
                NGUITools.PlaySound(m_enterAudio);
            }
            else
            {
                NGUITools.PlaySound(m_checkAudio);
            }
        }
        else
        {
            PanelManager.instance.HidePanel("MusicLoadingPlay");
            NGUITools.PlaySound(m_checkAudio);
        }
    }

    public void init(uint stageId)
    {
        m_stageId = stageId;
        mpDataLib.Record record = mpDataLib.getInstance().m_recordDic[stageId];
        // Both sprites are re-enabled first because an earlier init call on this panel may have
        // hidden them. The chain tests all-master, then all-combo, then stars, so the highest
        // achievement wins.
        m_recordBgSprite.enabled = true;
        m_recordTitleSprite.enabled = true;
        if (record.m_allMaster)
        {
            m_recordBgSprite.spriteName = "master";
            m_recordTitleSprite.enabled = false;
        }
        else if (record.m_allCombo)
        {
            m_recordBgSprite.spriteName = "star3";
            m_recordTitleSprite.spriteName = "allcombo";
        }
        else if (record.m_star == 3)
        {
            m_recordBgSprite.spriteName = "star3";
            m_recordTitleSprite.spriteName = "complete";
        }
        else if (record.m_star == 2)
        {
            m_recordBgSprite.spriteName = "star2";
            m_recordTitleSprite.spriteName = "complete";
        }
        else if (record.m_star == 1)
        {
            m_recordBgSprite.spriteName = "star1";
            m_recordTitleSprite.spriteName = "complete";
        }
        else
        {
            m_recordBgSprite.enabled = false;
            m_recordTitleSprite.enabled = false;
        }

        mpDataLib.Stage stage = mpDataLib.getInstance().m_stageDic[stageId];
        Music music = GameData.instance.getMusicData(stage.m_musicId);
        m_levelLabel.text = stage.m_name;
        // The cover arrives through a callback, so the texture component is checked for null
        // before it is assigned.
        music.GetCoverContent(delegate(Texture2D texture)
            {
                if (null != m_musicIconTexture)
                {
                    m_musicIconTexture.mainTexture = texture;
                }
            });
        m_musicNameLable.text = music.Name;
        m_artistLabel.text = music.Artist;
        m_passConditionLabel.text = mpPassCondition.PassConditionExpressInMap(stageId);
        // Any star count above 2 falls through to the 3-star title.
        if (record.m_star == 0)
        {
            m_passConditionTitleLabel.text = LanguageUtil.getText("mp_get_star0_in_map");
        }
        else if (record.m_star == 1)
        {
            m_passConditionTitleLabel.text = LanguageUtil.getText("mp_get_star1_in_map");
        }
        else if (record.m_star == 2)
        {
            m_passConditionTitleLabel.text = LanguageUtil.getText("mp_get_star2_in_map");
        }
        else
        {
            m_passConditionTitleLabel.text = LanguageUtil.getText("mp_get_star3_in_map");
        }
        m_physicalPowerLabel.text = LanguageUtil.getText("power_deplete") + stage.m_physicalPowerCost;

        // loadRank draws from whatever m_friendRankDic holds now; the friend-rank request is sent
        // only afterwards.
        loadRank(stageId);
        ProNetWorkMsg.ReqPushMapMissFriendRank(stageId);
    }

    void loadRank(uint stageId)
    {
        // Only rows carrying mpRankItemController are removed. Unity's Destroy takes effect at the
        // end of the frame, so the old rows still exist while the new ones are added.
        foreach (Transform trans in m_rankListTrans)
        {
            if (null != trans.GetComponent<mpRankItemController>())
            {
                Destroy(trans.gameObject);
            }
        }

        List<mpDataLib.FriendRank> rankList = new List<mpDataLib.FriendRank>();
        dLocalAccountList.AccountInfo selfInfo = dLocalAccountList.getInstance().getDefaultAccount();
        mpDataLib.Record record = mpDataLib.getInstance().m_recordDic[stageId];
        // The local player's row is built from the default account and this stage's saved high
        // score, and it is added first.
        rankList.Add(new mpDataLib.FriendRank(selfInfo.m_guid, selfInfo.m_nickName,
            (byte)selfInfo.m_gender, (uint)selfInfo.m_portraitId, (uint)record.m_hiScore));
        if (mpDataLib.getInstance().m_friendRankDic.ContainsKey(stageId))
        {
            rankList.AddRange(mpDataLib.getInstance().m_friendRankDic[stageId]);
        }
        // Insertion sort by high score, highest first. The strict ">" keeps ties in their original
        // order, so the local player stays above friends with the same score. For example, scores
        // [100, 300, 200] end up as [300, 200, 100].
        for (int i = 1; i < rankList.Count; i++)
        {
            for (int j = i; j > 0; j--)
            {
                mpDataLib.FriendRank jRank = rankList[j];
                mpDataLib.FriendRank jSubRank = rankList[j - 1];
                if (jRank.m_hiScore > jSubRank.m_hiScore)
	            {
                    mpDataLib.FriendRank temp = jRank;
                    rankList[j] = jSubRank;
                    rankList[j - 1] = temp;
	            }
                else
                {
                    break;
                }
            }
        }

        // Ranks follow list position, so tied scores still get different ranks. Rows are placed at
        // y = 220 and then 140 lower each time: 220, 80, −60, and so on.
        int rank = 1;
        float offsetY_Add = 220;
        for (int i = 0; i < rankList.Count; i++)
        {
            mpRankItemController rankItem = Instantiate(m_rankItemPrefab) as mpRankItemController;
            rankItem.transform.parent = m_rankListTrans;
            rankItem.transform.localScale = Vector3.one;
            rankItem.transform.localPosition = Vector3.up * offsetY_Add;
            // The local player's row is recognised by matching the account guid against each
            // entry's character guid.
            rankItem.init(rankList[i], rank, selfInfo.m_guid == rankList[i].m_charguid ? true : false);
            offsetY_Add -= 140;
            rank++;
        }
    }
}
