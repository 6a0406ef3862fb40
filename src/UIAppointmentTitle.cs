/*
 * Counts down from 6 seconds on a label, showing whole seconds. On reaching 0 it draws every
 * recorded arrow and hides the partner-choice panel.
 */
using UnityEngine;

public class UIAppointmentTitle : MonoBehaviour
{
    public UILabel m_timer;
    private float timerStart = 6.0f;
    // Use this for initialization
    void Start()
    {
        timerStart = 6.0f;
    }

    // Update is called once per frame
    void Update()
    {
        m_timer.text = timerStart.ToString("0");
        // Once the timer is 0, the else branch runs on every frame this component updates, so
        // DrawArrows repeats on each such frame.
        if (timerStart > 0)
        {
            timerStart -= Time.deltaTime;
        }
        else
        {
            timerStart = 0;
            AppointmentDrawArrows.sInstance.DrawArrows();
            PanelManager.instance.HidePanel("AppointmentChoosePartner");
        }
    }
}
