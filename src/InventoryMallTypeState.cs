/*
 * Marks which category button is selected, in either the mall or the bag button group. It calls
 * OnSelectedState on every button, passing true only for the matching type. A static instance is
 * set in Awake. InitType runs 0.1 seconds after Start and picks Suit for the mall (Mall_Inventory
 * 1) and All otherwise.
 */
using UnityEngine;

public class InventoryMallTypeState : MonoBehaviour 
{
	public SelectInventoryType[] m_InventoryTypes;
	public SelectMallType[] m_MallTypes;
	public int Mall_Inventory;
	
	//!!!注意开始ToolTypeState总是在被调用者后执行，所以需要延迟执行！！
	//开始确认默认选择状态（invoke延迟首先为了不被其它按钮的类型触发，
	//然后为了自定义存储信息覆盖控制）
	public static InventoryMallTypeState mInstance = null;
	// Use this for initialization
	void Awake()
	{
		mInstance = this;
	}
	
	void Start () 
	{
		Invoke("InitType",0.1f);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void InitType()
	{
		if(Mall_Inventory == 1) 			//1-mall,0-inventory
		{
			UpdateMallType(InventoryClothesType.Suit);
		}		
		else
		{
			UpdateInventoryType(InventoryClothesType.All);
		}
	}
	
	//更新主题状态
	public void UpdateInventoryType(InventoryClothesType selectedState)
	{
		// Every button whose type equals selectedState becomes selected, not just the first one
		// found.
		foreach(SelectInventoryType childObject in m_InventoryTypes)
		{
			if(childObject.curType == selectedState)
			{
				childObject.OnSelectedState(true);
			}
			else
			{
				childObject.OnSelectedState(false);
			}
		}
	}
	
	/// <summary>
	/// 更新主题按钮的状态（mall,inventory)
	/// </summary>
	public void UpdateMallType(InventoryClothesType selectedState)
	{
		foreach(SelectMallType childObject in m_MallTypes)
		{
			if(childObject.curType == selectedState)
			{
				childObject.OnSelectedState(true);
			}
			else
			{
				childObject.OnSelectedState(false);
			}
		}
	}
}
