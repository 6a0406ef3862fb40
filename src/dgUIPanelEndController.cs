/*
 * Runs the end of a song and pausing. ShowPanel credits task progress from the judgement counts,
 * stars and difficulty, hides gameplay controls, and spawns the ending prefab that fits the mode
 * and push-map result. OnClickPause either freezes a local game under a pause menu or leaves a
 * network room and returns the character to normal control. Auto_ReturnGame does the same control
 * hand-back and, in network games, sends the finish message and changes scene unless m_isFinished
 * is set. Money and experience labels are filled from ExpConfig.
 */
using System;
using UnityEngine;


public class dgUIPanelEndController : MonoBehaviour
{
    public static dgUIPanelEndController sInstance = null;

    public bool m_isFinished = false;

    public GameObject m_normalEnding;
    public GameObject m_romanticEnding;
    public GameObject MoneyObject;
    public GameObject ExpObject;

    public GameObject m_localNoramlEnding;
    public GameObject m_multiplayerEnding;
    public GameObject m_pushmapFailedEnding;

    public GameObject m_localPlayPauseMenu;
    public GameObject m_pauseButton;
    public GameObject m_singlePlayUI;

    void Awake()
    {
        sInstance = this;
    }

    void SetMoney()
    {
        // 设定下获得的金币
        if (MoneyObject == null)
        {
            // If the field was not wired up, the label is looked up by object name; if none
            // exists, nothing is written.
            MoneyObject = GameObject.Find("LabelMoney");
        }
        if (MoneyObject != null)
        {
            // The text prefix depends on mode; other modes leave the label unchanged.
            if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
            {
                UILabel mUILable = MoneyObject.GetComponent<UILabel>();
                mUILable.text = LanguageUtil.getText("Pip_Rolls");
                mUILable.text += ExpConfig.iBGold.ToString();
            }
            else if (dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
            {
                UILabel mUILable = MoneyObject.GetComponent<UILabel>();
                mUILable.text = LanguageUtil.getText("gold");
                mUILable.text += ExpConfig.iBGold.ToString();
            }
        }
    }

    void SetExp()
    {
        if (ExpObject == null)
        {
            ExpObject = GameObject.Find("LabelExp");
        }
        if (ExpObject != null)
        {
            UILabel mUILable = ExpObject.GetComponent<UILabel>();
            // Appends to whatever the label already holds, so each call adds the number again.
            mUILable.text += ExpConfig.iExpValue.ToString();
        }
    }

    public void OnClickPause()
    {
        if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
        {
            // An already-zero time scale means the game is paused, so a second click cannot stack
            // pause menus.
            if (Mathf.Approximately(Time.timeScale, 0))
            {
                return;
            }

            Time.timeScale = 0;

            dgMusicController.sInstance.PauseMusic();

            UICamera uiCamera = NGUITools.FindInParents<UICamera>(rsDataLib.sInstance.gameObject);
            if (null != uiCamera)
            {
                // Disables both the camera and its UICamera component above the gameplay object,
                // so gameplay neither renders nor takes input under the menu.
                uiCamera.camera.enabled = false;
                uiCamera.enabled = false;
            }

            GameObject go = Instantiate(m_localPlayPauseMenu) as GameObject;
            go.transform.parent = transform;
            // The z position is a depth value from DepthDef.
            go.transform.localPosition = new Vector3(0, 0, DepthDef.LOCAL_PLAY_PAUSE_MENU); ;
            go.transform.localScale = Vector3.one;
        }
        else
        {
            // Any non-local mode counts as network: pausing leaves the room instead.
            ProNetWorkMsg.ReqPlayerLeaveRoom();

            GameMain.instance.RefashRoomMaster();

            if (SceManager.sInstance != null)
                SceManager.sInstance.CheckPlayerOnlineState();

            dgDanceParticleControl.sInstance.DestoryAllFollowParticle();


            // Removes the dance controller from the local character and turns its PlayerController
            // back on.
            Destroy(GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>());
            GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>().enabled = true;
        }
    }

    public void ShowPanel()
    {
        ShowModelEndingUI();
    }

    private void ShowModelEndingUI()
    {
        Music mCurMusic = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
        int mMissNum = dgUIResultController.sInstance.m_missNum;
        int mGreatNum = dgUIResultController.sInstance.m_greatNum;
        int mGoodNum = dgUIResultController.sInstance.m_goodNum;
        // Zero misses, greats and goods means every hit was Perfect. That finishes the
        // song-specific master and all-combo tasks; zero misses alone finishes only the all-combo
        // task with id 0.
        if (mMissNum == 0 && mGreatNum == 0 && mGoodNum == 0)
        {
            // GetMaster
            tDataLib.getInstance().finishTask(tDataLib.TargetType.kMaster, mCurMusic.Id);
            tDataLib.getInstance().finishTask(tDataLib.TargetType.kAllCombo, mCurMusic.Id);
        }
        else
        {
            if (mMissNum == 0)
            {
                //A Professional
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kAllCombo, 0);
            }
        }
        // The pause button is hidden before any ending is shown, in every mode.
        m_pauseButton.SetActive(false);
        // 本地舞曲
        if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
        {
            finishStarTask();

            if (GameData.instance.sOpenPracticePanel)
            {
                finishSinglePlayTask();
            }
            m_singlePlayUI.SetActive(false);

            // A push-map stage fails when the final life is below the life bar's push-map minimum.
            // This matches the game-over check in dgUILifeBarController.
            if (dgDefine.IsPushMap && dgUILifeBarController.sInstance.life < dgUILifeBarController.sInstance.PUSH_MAP_MIN_LIFE)
            {
                GameObject go = Instantiate(m_pushmapFailedEnding) as GameObject;
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.back * 10;
                go.transform.localScale = Vector3.one;
            }
            else
            {
                // The field is overwritten with the spawned copy, so afterwards it refers to the
                // instance, not the prefab.
                m_localNoramlEnding = Instantiate(m_localNoramlEnding) as GameObject;
                m_localNoramlEnding.transform.parent = this.gameObject.transform;
                m_localNoramlEnding.transform.localPosition = Vector3.back * 10;
                m_localNoramlEnding.transform.localScale = new Vector3(1, 1, 1);
            }
        }
        else if (dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
        {
            //多人舞曲
            m_multiplayerEnding = Instantiate(m_multiplayerEnding) as GameObject;
            m_multiplayerEnding.transform.parent = this.gameObject.transform;
            m_multiplayerEnding.transform.localPosition = Vector3.zero;
            m_multiplayerEnding.transform.localScale = new Vector3(1, 1, 1);

            // Four or more entries in the player list finish the play-with-three-players task.
            if (gStaticVarNew.instance.sPlayerInfoList.Count >= 4)
            {
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kPlayWith3Player, 0);
            }
        }
    }

    void Auto_ReturnGame()
    {
        // m_isFinished set elsewhere blocks this return.
        if (m_isFinished)
            return;

        // Control is handed back in every mode; only network games also notify the server and
        // change scene.
        Destroy(GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>());
        GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>().enabled = true;

        if (dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
        {
            // Asks for the music list to be reloaded when the waiting room opens.
            GameData.instance.sNeedChangeMusicList = true;
            ProNetWorkMsg.ReqFinishMulDance();
            if (SceManager.sInstance != null)
                SceManager.sInstance.CheckPlayerOnlineState();
            GameMain.instance.ChangeScene(_enScene.WaitingRoom);
        }
    }

    void finishStarTask()
    {
        Music mCurMusic = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
        int curStarNum = gStaticFun.GetStarNum();
        // Star tasks are cumulative: two stars finishes kOneStar and kTwoStar. The count comes
        // from gStaticFun.GetStarNum, not from the life bar.
        if (curStarNum >= 3)
        {
            tDataLib.getInstance().finishTask(tDataLib.TargetType.kOneStar, mCurMusic.Id);
            tDataLib.getInstance().finishTask(tDataLib.TargetType.kTwoStar, mCurMusic.Id);
            tDataLib.getInstance().finishTask(tDataLib.TargetType.kThreeStar, mCurMusic.Id);
        }
        else if (curStarNum >= 2)
        {
            tDataLib.getInstance().finishTask(tDataLib.TargetType.kOneStar, mCurMusic.Id);
            tDataLib.getInstance().finishTask(tDataLib.TargetType.kTwoStar, mCurMusic.Id);
        }
        else if (curStarNum >= 1)
        {
            tDataLib.getInstance().finishTask(tDataLib.TargetType.kOneStar, mCurMusic.Id);
        }

        // Any star on a song of difficulty d finishes the difficulty tasks 1 through d, capped at
        // 7. For example, Diff 5 finishes kGet1StarInDiff1..5; difficulty below 1 finishes none.
        if (curStarNum >= 1)
        {
            if (mCurMusic.Diff >= 7)
            {
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff1, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff2, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff3, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff4, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff5, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff6, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff7, 0);
            }
            else if (mCurMusic.Diff >= 6)
            {
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff1, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff2, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff3, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff4, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff5, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff6, 0);
            }
            else if (mCurMusic.Diff >= 5)
            {
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff1, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff2, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff3, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff4, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff5, 0);
            }
            else if (mCurMusic.Diff >= 4)
            {
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff1, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff2, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff3, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff4, 0);
            }
            else if (mCurMusic.Diff >= 3)
            {
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff1, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff2, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff3, 0);
            }
            else if (mCurMusic.Diff >= 2)
            {
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff1, 0);
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff2, 0);
            }
            else if (mCurMusic.Diff >= 1)
            {
                tDataLib.getInstance().finishTask(tDataLib.TargetType.kGet1StarInDiff1, 0);
            }
        }
    }

    void finishSinglePlayTask()
    {
        Music mCurMusic = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
        tDataLib.SinglePlayRecord.MusicRecord mSingleData = new tDataLib.SinglePlayRecord.MusicRecord();
        mSingleData.m_id = (uint)mCurMusic.Id;
        mSingleData.m_difficulty = mCurMusic.Diff;
        mSingleData.m_money = ExpConfig.iBGold;
        // Stamped with the current UTC time when this record is built.
        mSingleData.m_startTime = uUtils.DateToTicker(DateTime.UtcNow);
        tDataLib.getInstance().finishSinglePlay(mSingleData);
    }
}
