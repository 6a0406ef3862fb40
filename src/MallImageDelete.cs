/*
 * Close button for an item image panel: it refreshes the mall list, re-showing the current type
 * when bWishBtn is set and the wish list otherwise, then hides the panel.
 */
using UnityEngine;

public class MallImageDelete : MonoBehaviour
{
	#region UI对象变量
	
	public GameObject ImageItemObject;
	#endregion
	
	#region 常量
	#endregion
	
	void Start ()
	{
		
	}
	
	#region 公共函数

	void OnClick()
	{
		// The attached object is used when its name matches the panel's name; otherwise the panel
		// is looked up by that name in the scene.
		if(ImageItemObject && ImageItemObject.name == GameDefine.GetGameText(GameDefine.GDTxt.TXT_0016))
		{
			UpdateMallPanel();
			PanelManager.instance.HidePanel(ImageItemObject.GetComponent<UIPanel>());
		}
		else if(GameObject.Find(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0016)))
		{
			UpdateMallPanel();
			PanelManager.instance.HidePanel(GameObject.Find(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0016)).GetComponent<UIPanel>());
		}
	}
	#endregion
	
	#region 私有函数
	void UpdateMallPanel()
	{
		GameObject MainPanel = GameObject.Find(LanguageUtil.getText("mall_NewPanel"));
		if(MainPanel)
		{
			MallManage pMallManage = MainPanel.GetComponent<MallManage>();
			if(pMallManage.bWishBtn)
			{
				pMallManage.ShowInvetoryType(pMallManage.curMallType);
			}
			else
			{
				pMallManage.UpdateWish();
			}
		}
	}
	#endregion
	
	#region 自定义次级函数
	#endregion	
}
