/*
 * Opens the mall or the bag panel, chosen by eCurrentPanelName, when clicked. The name is the
 * localized text for that panel, and INVILAD yields an empty name that shows an error message
 * instead.
 */
using UnityEngine;

/// <summary>
/// 切换显示面板
/// </summary>
public class ChangeShowElement : MonoBehaviour 
{
	public enum ShowPanelNames
	{
		INVILAD,
		MALL,
		BAG,
	}
	
	public ShowPanelNames eCurrentPanelName;
	
	void Start () 
	{
		// The name computed here is discarded; OnClick computes it again.
		GetPanelName();
	}
	
	string GetPanelName()
	{
		string strPanelName = string.Empty;
		
		switch(eCurrentPanelName)
		{
			case ShowPanelNames.INVILAD:
			{	
				strPanelName = string.Empty;
			}
			break;
			case ShowPanelNames.BAG:
			{	
				strPanelName = LanguageUtil.getText("NewInventoryPanel");
			}
			break;
			case ShowPanelNames.MALL:
			{
				strPanelName = LanguageUtil.getText("mall_NewPanel");
			}
			break;	
		}
		
		return strPanelName;
	}
	
	void OnClick()
	{
		if(GetPanelName() == string.Empty)
		{
			ProErrorCodes.PushMessage(LanguageUtil.getText("error_panel"));
			return;
		}
		PanelManager.instance.ShowNewestPanel(GetPanelName());
	}
}
