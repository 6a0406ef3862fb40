/*
 * Fills one task row and sizes it to its text. initSinglePlay and initTask set the title, tab and
 * background sprites, then stack the description, progress and reward labels downward with
 * initLabel, which moves a running y down by each label's wrapped height. The reward button sits
 * 30 below the last label, and the background is as high as the stack depth plus 168. The
 * single-play row refreshes a countdown to the next UTC midnight once a second. Clicks toggle
 * expansion through the list controller, request a reward when logged in, or start a share for
 * event tasks.
 */
using UnityEngine;

public class tTaskItemController : MonoBehaviour {
    
	public UILabel m_titleLabel;
    public UISprite m_arrowSprite;
    public UISprite m_tabSprite;

    public Transform m_descriptTrans;
    public UILabel m_descriptLabel;

    public Transform m_progressTrans;
    public UILabel m_progressLabel;

    public Transform m_rewardTrans;
    public UILabel m_rewardLabel;

    public UIButtonBackground m_rewardButton;
    public UISprite m_rewardTitleSprite;

    public UISprite m_bgSprite;
    public UISprite m_lineSprite;
    public UIButtonTween m_buttonTween;
    public UISprite m_titleBgSprite;

    public tDataLib.Task m_task;

    public void initSinglePlay( tDataLib.Task task )
    {
        // Every row gets the same object name.
        name = "Task Item";
        m_task = task;

        tDataLib.SinglePlayRecord record = tDataLib.getInstance().m_singlePlayRecord;

        // The task name is a format string, and the played money fills placeholder 0.
        m_titleLabel.text = string.Format(m_task.m_name, record.getPlayedMoney());

        m_tabSprite.spriteName = "non_reward";
        m_tabSprite.MakePixelPerfect();
        m_bgSprite.spriteName = "btn_unreward";
        m_titleBgSprite.spriteName = "btn_unreward";
        m_lineSprite.spriteName = "task_reward_line";
        m_lineSprite.MakePixelPerfect();

        float posY = m_descriptTrans.localPosition.y;
        // The tip takes the played count as placeholder 0 and the played money as placeholder 1.
        initLabel(m_descriptTrans, m_descriptLabel, string.Format(task.m_taskTip, record.getPlayedCount(), record.getPlayedMoney()), ref posY );
        initLabel(m_progressTrans, m_progressLabel, task.m_targetTips1, ref posY );
        // Placeholder text. Its height is measured for the layout, and updateRewardTime then
        // replaces it at once with the real countdown.
        initLabel(m_rewardTrans, m_rewardLabel, "00:00", ref posY);
        updateRewardTime();

        // Claimable once at least one play is recorded.
        m_rewardButton.isEnabled = record.getPlayedCount() > 0;
        Vector3 pos = m_rewardButton.transform.localPosition;
        // Example: if the stack ends at y -120, the button sits at -150 and the background is 120
        // + 168 = 288 high.
        pos.y = posY - 30.0f;
        m_rewardButton.transform.localPosition = pos;
        Vector3 t = m_bgSprite.transform.localScale;
        t.y = Mathf.Abs(posY) + 168.0f;
        m_bgSprite.transform.localScale = t;
    }

    void updateRewardTime()
    {
        System.DateTime dtNow = System.DateTime.UtcNow;
        // Counts down to the next UTC midnight. Example: at 21:35:40 UTC the span is 2:24:20,
        // shown as 02:24, because seconds are dropped.
        System.TimeSpan dtNext = dtNow.Date.AddDays(1).Subtract(dtNow);
        string timeStr = dtNext.Hours.ToString("00") + ":" + dtNext.Minutes.ToString("00");
        m_rewardLabel.text = string.Format(m_task.m_rewardTips, timeStr);
        
        // Re-invoking itself keeps the label ticking once a second, and nothing in this class
        // cancels it.
        Invoke("updateRewardTime", 1.0f);
    }

    public void initTask(tDataLib.Task task)
    {
        name = "Task Item";
        m_task = task;

        m_titleLabel.text = m_task.m_name;

        tDataLib.TaskRecord record = tDataLib.getInstance().m_taskRecordDic[task.m_id];
        // Rewarded tasks stop after the title, so their sprites, labels and sizes stay as the
        // prefab made them.
        if (record.m_isReward)
        {
            return;
        }
        
        {

            // Done tasks get the same look as the single-play row. Unfinished event tasks and
            // other unfinished tasks each get their own tab sprite.
            if (record.isDone())
            {

                m_tabSprite.spriteName = "non_reward";
                m_tabSprite.MakePixelPerfect();
                m_bgSprite.spriteName = "btn_unreward";
                m_titleBgSprite.spriteName = "btn_unreward";
                m_lineSprite.spriteName = "task_reward_line";
                m_lineSprite.MakePixelPerfect();

            }
            else
            {
                if (m_task.m_taskType == tDataLib.TaskType.kEvent)
                {
                    m_tabSprite.spriteName = "zuan_shi";
                    m_tabSprite.MakePixelPerfect();
                }
                else
                {
                    m_tabSprite.spriteName = "non_done";
                    m_tabSprite.MakePixelPerfect();
                }
            }

            float posY = m_descriptTrans.localPosition.y;
            initLabel(m_descriptTrans, m_descriptLabel, task.m_taskTip, ref posY);

            // Event tasks show their period text. Other tasks list one or two target progress
            // lines, the second only when its tip is set.
            if ( m_task.m_taskType == tDataLib.TaskType.kEvent )
            {
                initLabel(m_progressTrans, m_progressLabel, m_task.m_periodTip, ref posY);
            }
            else
            {
                string progressTip = m_task.m_targetTips1 + tDataLib.getRewardProgressText(m_task.m_targetType1, record.m_target1Value, m_task.m_targetValue1, record.m_target1Done);
                if ( !string.IsNullOrEmpty(m_task.m_targetTips2) )
                {
                    progressTip += "\n" + m_task.m_targetTips2 + tDataLib.getRewardProgressText(m_task.m_targetType2, record.m_target2Value, m_task.m_targetValue2, record.m_target2Done);
                }
                
                initLabel(m_progressTrans, m_progressLabel, LanguageUtil.getText(new string[] { "condition" }) + progressTip, ref posY);
            }

            if (m_task.m_taskType == tDataLib.TaskType.kEvent)
            {
                // Hiding the reward label leaves posY unchanged, so the button follows directly
                // below the progress label.
                m_rewardTrans.gameObject.SetActive(false);
            }
            else
            {
                initLabel(m_rewardTrans, m_rewardLabel, LanguageUtil.getText(new string[] { "reward" }) + task.m_rewardTips, ref posY);
            }

            // Enabled only when the record is done. The exception is unfinished event tasks, whose
            // button is enabled below and rerouted to OnClickParticipate under a join label.
            m_rewardButton.isEnabled = record.isDone();
            Vector3 pos = m_rewardButton.transform.localPosition;
            pos.y = posY - 30.0f;
            m_rewardButton.transform.localPosition = pos;

            if (m_task.m_taskType == tDataLib.TaskType.kEvent && !record.isDone())
            {
                m_rewardButton.isEnabled = true;
                m_rewardTitleSprite.spriteName = "label_join";
                m_rewardButton.GetComponent<UIButtonMessage>().functionName = "OnClickParticipate";
            }

            Vector3 t = m_bgSprite.transform.localScale;
            t.y = Mathf.Abs(posY) + 168.0f;
            m_bgSprite.transform.localScale = t;
        }
    }

    /// <summary>
    /// Sets the text, moves the label to y, then lowers y by the wrapped text's printed height
    /// times the label's y scale plus a gap of 10. Example: a printed height of 2 and a y scale of
    /// 22 move y down by 54. The wrap width is divided by the x scale to match the unscaled units
    /// the font works in.
    /// </summary>
    void initLabel(Transform trans, UILabel label, string text, ref float y)
    {
        label.text = text;

        Vector3 pos = trans.localPosition;
        pos.y = y;
        trans.localPosition = pos;

        string m_text = label.font.WrapText(label.text, label.lineWidth / label.transform.localScale.x, label.maxLineCount, label.supportEncoding, label.symbolStyle);
        Vector2 size = label.font.CalculatePrintedSize(m_text, label.supportEncoding, label.symbolStyle);
        y -= (label.transform.localScale.y * size.y + 10.0f);
    }

    void OnClickToggle(GameObject go)
    {
        // Hands this row's tween to the list controller, whose setter collapses or expands the
        // rows.
        tMainController.sInstance.curExpendItem = m_buttonTween;
    }

    void OnClickReward(GameObject go)
    {
        // When offline, the button stays enabled and only a tip is shown.
        if ( GameMain.sIsLogin )
        {
            // Disabled before the request so this row cannot send it twice.
            m_rewardButton.isEnabled = false;
            if(m_task.m_taskType == tDataLib.TaskType.kSinglePlay)
            {
                // Single-play rewards send the whole music record list instead of a task id.
                ProNetWorkMsg.ReqSinglePlayReward(tDataLib.getInstance().m_singlePlayRecord.m_musicRecordList);
            }
            else
            {
                ProNetWorkMsg.ReqTaskReward((uint)(m_task.m_id));
            }
        }
        else
        {   
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText(new string[]{"task_notice_offline"}));
        }
    }

    void OnClickParticipate(GameObject go)
    {
        // Only tasks whose first target is a share act here. Other event targets do nothing.
        if ( m_task.m_targetType1 == tDataLib.TargetType.kFacebookShare )
        {
            string feed = string.Format(LanguageUtil.getText(new string[]{"FacebookShare"}));
            // Picks one of five feed images, 0 to 4, because the upper bound of the integer
            // overload is exclusive.
            int i = Random.Range(0, 5);
            string picture = AppInfo.AssetBaseUrl + "social/feed_img/" + i + ".jpg";
            string link = AppInfo.GateUrl + "/dl/" + AppInfo.Locale;
            Debug.Log("OnClickParticipate, feed: " + feed + " ,picture: " + picture + " ,link: " + link);
            PluginUtil.ShareFeedByFacebook(feed, picture, link);
        }
    }
	
}
