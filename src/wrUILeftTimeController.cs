/*
 * Shows the seconds left before the game starts on this object's label each frame. It greys out
 * and disables the back button once fewer seconds remain than a configured threshold. The
 * remaining time comes from GameData's countdown length and the realtime stamp recorded with it.
 * The label is cleared while GameMain asks for the time to be hidden.
 */
using System;
using UnityEngine;

public class wrUILeftTimeController : MonoBehaviour {
    private float m_leftime;
    private float m_remainingTime;

    private bool m_hideBackButton = false;
    private int m_hideTime = 0;

    private void Start()
    {
        SyncTime();

        m_hideTime = int.Parse(GameDefine.GetGameDefine(35));
    }

    private void Update()
    {
        UILabel tmpLabel = GetComponent<UILabel>();

        if (GameMain.sIsHindLeftTime)
        {
            tmpLabel.text = string.Empty;
            return;
        }

        // A 60 s countdown recorded at realtime 100, read at 130, gives 30 s remaining.
        m_remainingTime = GameData.instance.sLeftTimeForStartGame - (Time.realtimeSinceStartup - GameData.instance.sRecordTime );

        if( m_remainingTime > 0 )
        {
            // ToString("0") rounds to whole seconds; zero or negative remainders show as 0.
            tmpLabel.text = m_remainingTime.ToString("0") + LanguageUtil.getText("sec");
        }
        else
        {
            tmpLabel.text = "0" + LanguageUtil.getText("sec");
        }

        //挪动数字位置
        if( m_remainingTime <= 90.0f )
        {
            // Above 90 s the number object is moved to x = 999; at or below 90 s it goes back to
            // the origin.
            if (m_times.transform.localPosition != Vector3.zero)
            {
                m_times.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            m_times.transform.localPosition = new Vector3(999, 0, 0);

        }

        // m_hideTime comes from game define 35 in Start, and the button stays disabled while the
        // remaining time is below it.
        if (m_remainingTime < m_hideTime)
        {
            HideGoBackButton();
        }
        else
        {
            ShowGoBackButton();
        }
    }

    private void SyncTime()
    {
        m_leftime = GetLefTime( GameData.instance.sRecordTime_New );
    }

    private float GetLefTime(DateTime leftime)
    {
        TimeSpan ts = DateTime.Now.Subtract(leftime);

        int minute = ts.Minutes;
        int sec = ts.Seconds;
        int msec = ts.Milliseconds;

        // Only the minutes, seconds and milliseconds parts are used, so hours are dropped: 1 h 2
        // min 3.5 s gives 123.5.
        return (float)(minute * 60 + sec + msec / 1000.0f);
    }

    private void HideGoBackButton()
    {
        m_backBg.color = Color.grey;
        m_backButton.collider.enabled = false;
    }

    private void ShowGoBackButton()
    {
        m_backBg.color = Color.white;
        m_backButton.collider.enabled = true;
    }

    private void CheckServerState()
    {
        if (GameMain.sIsLogin)
        {
            return;
        }

        ShowGoBackButton();
    }

    public GameObject m_backButton;
    public UISprite m_backBg;
    public GameObject m_times;
}
