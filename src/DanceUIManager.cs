/*
 * Shows the UI panel for the current dance mode from gStaticVarNew. Start deactivates all three
 * panels. ShowModelUI then reactivates only the one for kRomantic, kVisualPad or kAppointment. Any
 * other mode leaves all three hidden.
 */
using UnityEngine;

public class DanceUIManager : MonoBehaviour
{
   
    public GameObject m_normalPanel;
    public GameObject m_romanticPanel;
    public GameObject m_appointPanel;
    // Use this for initialization
    void Start()
    {
        m_normalPanel.SetActiveRecursively(false);
        m_romanticPanel.SetActiveRecursively(false);
        m_appointPanel.SetActiveRecursively(false);
        ShowModelUI();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void ShowModelUI()
    {
        switch (gStaticVarNew.instance.sDanceMode)
        {
            case DanceMode.kRomantic:           //浪漫
                m_romanticPanel.SetActiveRecursively(true);
                break;
            case DanceMode.kVisualPad:          //可视化
                m_normalPanel.SetActiveRecursively(true);
                break;
            case DanceMode.kAppointment:        // 预约
                m_appointPanel.SetActiveRecursively(true);
                break;
        }
    }
}
