/*
 * Compares the current frame rate with a threshold from game define 60 and shows the monitoring
 * tips panel when performance is low. StartMonioring runs this check once, and HideTips closes the
 * panel again.
 */
using UnityEngine;

public class dgDanceMonitoringContol : MonoBehaviour {
    private bool IsMonitoring=false;
    private int checkIndex;
    private uint checkFPS;
    private int fps_sig;
    public static dgDanceMonitoringContol sInstance = null;
	// Use this for initialization
	void Awake () 
    {
	    sInstance=this;
	}
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
    private void UpdateMonitoringData()
    {

    }
    public void StartMonioring()
    {
        ShowCheckResult();
    }
    public void StopMonitoring()
    {
    }
    public uint GetMonitoringFPS()
    {
        return DebugInfo.Fps;
    }

    private void ShowCheckResult()
    {
        // The threshold is re-parsed on every check. The tip appears when the frame rate is at or
        // below it, and only while the lite scene is not already in use.
        fps_sig = int.Parse(GameDefine.GetGameDefine(60));
        float scale = GetMonitoringFPS();

        if(scale <= fps_sig)
        {
            if(!GameData.instance.UseLiteScene)
            {
                ShowTips();
            }
        }
    }
    public void ShowTips()
    {
        PanelManager.instance.ShowPanel("MonitoringTipsPanel");
    }
    public void HideTips()
    {
        if(PanelManager.instance.IsPanelShowing("MonitoringTipsPanel"))
        {
            PanelManager.instance.HidePanel("MonitoringTipsPanel");
        }
    }
}
