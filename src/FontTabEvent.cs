/*
 * Keeps one button of a tab group marked as selected. The clicked button is disabled, shows its
 * hover sprite as its disabled sprite and gets an orange label effect color. The previously
 * selected button gets its saved sprite, its enabled state and a blue effect color back. Start and
 * UpdateDefaultMenu both select defaultButton.
 */
using UnityEngine;

/// <summary>
/// 记录文字背景图片信息
/// </summary>
public class FontTabEvent : MonoBehaviour 
{
	UIButtonBackground curButton = null;
	/// <summary>
	/// This holds the selected button's own disabled sprite name while that field is overwritten
	/// with the hover sprite.
	/// </summary>
	string spriteNameBackup = string.Empty;
	
	public GameObject defaultButton;
	GameObject FontObject;
	UILabel LabelFont;
	void Start()
	{
		if(defaultButton)
		{
			OnClick(defaultButton);
		}
	}
	void OnClick(GameObject SelectedObject)
	{
		UIButtonBackground temp = SelectedObject.GetComponent<UIButtonBackground>();
		
		// The clicked object must have a child named Label.
		FontObject = SelectedObject.transform.Find("Label").gameObject;
		UILabel TempLabel = FontObject.GetComponent<UILabel>();
		
		if(temp == null)
		{
			Debug.Log("No UIButtonBackground Script.");
			return;
		}
			
		//无以前记录
		if(curButton == null)
		{	
			curButton = temp;
			LabelFont = TempLabel;
			spriteNameBackup = 	curButton.m_disableSpriteName;
			curButton.m_disableSpriteName = curButton.m_hoverSpriteName;
			curButton.isEnabled = false;
			curButton.m_defaultEnable = false;
			if(LabelFont != null)
			{
				LabelFont.effectColor = new Color(1f,0.607f,0f,0f);
			}
		}
		else 
		{
			//不是默认选中
			if(temp != curButton)
			{
				// A repeat click on the already selected button never gets here, so it changes
				// nothing.
				curButton.m_disableSpriteName = spriteNameBackup;
				curButton.isEnabled = true;
				curButton.m_defaultEnable = true;
				if(LabelFont != null)
				{
					LabelFont.effectColor = new Color(0f,0.313f,0.705f,1f);
				}
				
				curButton = temp;
				LabelFont = TempLabel;
				spriteNameBackup = 	curButton.m_disableSpriteName;
				curButton.m_disableSpriteName = curButton.m_hoverSpriteName;
				curButton.isEnabled = false;
				curButton.m_defaultEnable = false;
				if(LabelFont != null)
				{
					LabelFont.effectColor = new Color(1f,0.607f,0f,0f);
				}
			}
		}
	}
	
	public void UpdateDefaultMenu()
	{
		if(defaultButton)
		{
			OnClick(defaultButton);
		}
	}
}
