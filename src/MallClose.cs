/*
 * Marks a mall close prompt button as confirm or cancel through curType, which defaults to
 * CancelType and is what OnClick branches on.
 */
using UnityEngine;

public class MallClose : MonoBehaviour
{
	#region UI对象变量
	public GameObject MainObject;
	#endregion
	
	#region 常量
	
	public enum Warning
	{
		SureType = 0,
		CancelType,
	}
	
	#endregion
	
	private MallManage pMallManage;
	public Warning curType = Warning.CancelType;
	void Start ()
	{
		
	}
	#region 公共函数
	void OnClick()
	{
		if (curType == Warning.CancelType)
		{
			
		}
		else if (curType == Warning.SureType)
		{
			
		}
	}
	#endregion
	
	#region 私有函数
	#endregion
	
	#region 自定义次级函数
	#endregion	
}
