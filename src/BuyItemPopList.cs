/*
 * Drives the buy popup's count or time-limit drop-down. Start selects a default entry: forever for
 * clothes, one unit for items. OnSelectionChange turns a choice into itemNum, itemTime and a price
 * equal to the unit price times a fixed factor. That price is shown on the price labels and stored
 * in MallManage's ImagePriceTable under the item ID; for the Item list type it also becomes the
 * global total that BuyItemPay checks. BuyItemPay reads itemNum, itemTime, itemID and itemMallID
 * from this component to build its request.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 购买物品界面列表
/// </summary>
public class BuyItemPopList : MonoBehaviour
{
	//totalprice物品
	GameObject TotalPirceObject;
	//单价物品
	GameObject UnitPriceObject;
	//购买物品
	GameObject BuyItemObject;
	//购买物品信息
	BuyItemInfo pItemInfo;

	/// <summary>
	/// This is used only by the SaveImage list type, as the label that receives the total.
	/// ItemMallImageObject supplies that list's BuyItemInfo.
	/// </summary>
	public GameObject ItemAllPriceObject;
	public GameObject ItemMallImageObject;
	//显示文本
	public UILabel labelText;
	//物品数量
	public int itemNum;
	
	//原始索引
	public ushort itemMallID;
	//商城商品ID
	public uint itemID;
	
	//商城管理
	GameObject MallManageObject;
	/// <summary>
	/// This stays null when no object is named by the mall_NewPanel text. UpdateGoodsPrice then
	/// changes nothing, including the global total.
	/// </summary>
	MallManage pMallManage;
	
	//主题类型
	public PopListType curType = PopListType.Item;
	//物品时限1七天2三十天0永久
	public byte itemTime = 1;
	
	//临时物块
	int Index = 0;
	
	void OnClick()
	{

	}
	
	// Use this for initialization
	void Start () 
	{
		if(!MallManageObject)
		{
			MallManageObject = GameObject.Find(LanguageUtil.getText("mall_NewPanel"));
		}
		
		if(MallManageObject != null)
		{
			pMallManage = MallManageObject.GetComponent<MallManage>();
		}
		
		// The popup kind comes from the shared BuyItemInfo instance, not from this list's own
		// curType.
		if(BuyItemInfo.sInstance.curPopType == PopupType.ClothesPop)
		{
			string strForever = LanguageUtil.getText("mall_forever");
			if(Index == 0)
			{
				OnSelectionChange(strForever);
				labelText.text = strForever;
			}
		}
		else
		if(BuyItemInfo.sInstance.curPopType == PopupType.ItemPop)
		{
			string strNum = "1" + LanguageUtil.getText("mall_number");
			if(Index == 0)
			{
				labelText.text = strNum;
				OnSelectionChange(strNum);
			}
		}
	}
	
	/// <summary>
	/// 更新物品价格
	/// </summary>
	void UpdateGoodsPrice(int itemPrice)
	{
		if(pMallManage)
		{
			// Remove then Add replaces any earlier price for the item, since Hashtable.Add throws
			// on an existing key.
			if(pMallManage.ImagePriceTable.Contains(itemID.ToString()))
			{
				pMallManage.ImagePriceTable.Remove(itemID.ToString());
				pMallManage.ImagePriceTable.Add(itemID.ToString(),itemPrice);
			}
			else
			{
				pMallManage.ImagePriceTable.Add(itemID.ToString(),itemPrice);
			}
			
			System.Collections.Hashtable CurInfo = GameMain.instance.m_localGameData.GetMallBatchInfo();
			// Only an item already in the batch-buy table gets the new time limit, and it is
			// re-added under the same key.
			if(CurInfo.Contains(itemID.ToString()))
			{
				MallBatchBuyInfo CurBatchInfo = CurInfo[itemID.ToString()] as MallBatchBuyInfo;
				CurBatchInfo.itemTime = itemTime;
				GameMain.instance.m_localGameData.GetMallBatchInfo().Remove( itemID.ToString() );
				GameMain.instance.m_localGameData.GetMallBatchInfo().Add( itemID.ToString(), CurBatchInfo );
			}
			
			
			// The saved image total is recalculated after the price table above changes, and only
			// while both the mall panel and SaveImage exist.
			GameObject MallObject = GameObject.Find(LanguageUtil.getText("mall_NewPanel"));
			if(MallObject)
			{
				GameObject SaveImageObject = GameObject.Find("SaveImage");
				if(SaveImageObject != null)
				{
					MallPlayerImage pSaveImage = SaveImageObject.GetComponent<MallPlayerImage>();
					pSaveImage.UpdateGoodsTotalPrice();
				}
			}
			
			if(curType == PopListType.Item)
			{
				// SaveImage lists leave the global total untouched. For example, ten units at unit
				// price 50 store 500 here.
				GameMain.instance.m_localGameData.iGoodsTotalPrice = itemPrice;
			}
		}
	}
	
	/// <summary>
	/// 下拉列表选择改变委托
	/// </summary>
	public void OnSelectionChange(string val)
	{
		//处理总价
		if(GameObject.Find("TotalPrice") && GameObject.Find(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0017))
			&& curType == PopListType.Item)
		{
			// The Item list reads its BuyItemInfo from the object named mallitem__, and only when
			// TotalPrice and the TXT_0017 panel both exist. The total is first set to six times
			// the unit price, the same factor the forever choice uses.
			TotalPirceObject = GameObject.Find("TotalPrice");
			//处理单价
			UnitPriceObject = GameObject.Find("UnitPrice");
			BuyItemObject = GameObject.Find("mallitem__");
			pItemInfo = BuyItemObject.GetComponent<BuyItemInfo>();
			itemMallID = pItemInfo.item_mall_id;
			itemID = (uint)pItemInfo.itemID;
			
			
			GameMain.instance.m_localGameData.iGoodsTotalPrice = 6 * pItemInfo.itemUnitPrice;
		}
		else
		if(curType == PopListType.SaveImage)
		{
			TotalPirceObject = ItemAllPriceObject;
			pItemInfo = ItemMallImageObject.GetComponent<BuyItemInfo>();
			itemMallID = pItemInfo.item_mall_id;
			itemID = (uint)pItemInfo.itemID;
		}
			
		// If neither branch above ran, pItemInfo keeps the value from the previous call. A string
		// matching no entry gives None, which no case handles.
		GoodsSelectType selectType = GetGoodsSelectType(val);
		
		switch(selectType)
		{
			case GoodsSelectType.OneNum:
			{
				pItemInfo.itemNum = 1;
				if(TotalPirceObject)
				{
					TotalPirceObject.GetComponent<UILabel>().text 
						= pItemInfo.itemUnitPrice.ToString();
				}
				if(UnitPriceObject)
				{
					UnitPriceObject.GetComponent<UILabel>().text 
						= pItemInfo.itemUnitPrice.ToString();
				}
				itemNum = 1;
				UpdateGoodsPrice(pItemInfo.itemUnitPrice);
				// Count choices rename the child UILabel, whereas time choices rename labelText.
				gameObject.GetComponentInChildren<UILabel>().text = val;
			}
			break;
			case GoodsSelectType.TenNum:
			{
				pItemInfo.itemNum = 10;
				// Ten units cost ten times the unit price, for example 10 × 30 = 300.
				int curPrice = 10 * pItemInfo.itemUnitPrice;
				if(TotalPirceObject)
				{
					TotalPirceObject.GetComponent<UILabel>().text = curPrice.ToString();
				}
				if(UnitPriceObject)
				{
					UnitPriceObject.GetComponent<UILabel>().text = curPrice.ToString();;
				}
				
				itemNum = 10;
				UpdateGoodsPrice(curPrice);
				gameObject.GetComponentInChildren<UILabel>().text = val;
			}
			break;
			case GoodsSelectType.HundredNum:
			{
				pItemInfo.itemNum = 100;
				int curPrice = 100 * pItemInfo.itemUnitPrice;
				if(TotalPirceObject)
				{
					TotalPirceObject.GetComponent<UILabel>().text = curPrice.ToString();
				}
				if(UnitPriceObject)
				{
					UnitPriceObject.GetComponent<UILabel>().text = curPrice.ToString();;
				}
				
				itemNum = 100;
				UpdateGoodsPrice(curPrice);
				gameObject.GetComponentInChildren<UILabel>().text = val;
			}
			break;
			case GoodsSelectType.SevenDay:
			{
				pItemInfo.itemNum = 1;
				if(TotalPirceObject)
				{
					TotalPirceObject.GetComponent<UILabel>().text = pItemInfo.itemUnitPrice.ToString();
				}
				if(UnitPriceObject)
				{
					UnitPriceObject.GetComponent<UILabel>().text = pItemInfo.itemUnitPrice.ToString();;
				}
				
				itemNum = 1;
				// The itemTime codes are 1 for seven days, 2 for thirty days and 0 for forever.
				itemTime = 1;
				UpdateGoodsPrice(pItemInfo.itemUnitPrice);
				labelText.text = val;
			}
			break;
			case GoodsSelectType.ThirtyDay:
			{
				pItemInfo.itemNum = 1;
				// For example, unit price 40 gives 80 for thirty days and 240 forever.
				int curPrice = 2 * pItemInfo.itemUnitPrice;
				if(TotalPirceObject)
				{
					TotalPirceObject.GetComponent<UILabel>().text = curPrice.ToString();
				}
				if(UnitPriceObject)
				{
					UnitPriceObject.GetComponent<UILabel>().text = curPrice.ToString();;
				}
				
				itemNum = 1;
				itemTime = 2;
				UpdateGoodsPrice(curPrice);
				labelText.text = val;
			}
			break;
			case GoodsSelectType.ForverDay:
			{
				pItemInfo.itemNum = 1;
				int curPrice = 6 * pItemInfo.itemUnitPrice;
				if(TotalPirceObject)
				{
					TotalPirceObject.GetComponent<UILabel>().text = curPrice.ToString();
				}
				if(UnitPriceObject)
				{
					UnitPriceObject.GetComponent<UILabel>().text = curPrice.ToString();;
				}
				
				itemNum = 1;
				itemTime = 0;
				UpdateGoodsPrice(curPrice);
				labelText.text = val;
			}
			break;
		}
	}
	
	/// <summary>
	/// 获取物品选择类型
	/// </summary>
	public static GoodsSelectType GetGoodsSelectType(string val)
	{
		// Choices are recognized by rebuilding each localized label, such as "7" plus the mall_day
		// text, so the offered labels must be built the same way.
		string strDay7 = "7" + LanguageUtil.getText("mall_day");;
		string strDay30 = "30" + LanguageUtil.getText("mall_day");
		string strForver = LanguageUtil.getText("mall_forever");
		
		string strOne = "1" + LanguageUtil.getText("mall_number");
		string strTen = "10" + LanguageUtil.getText("mall_number");
		string strHundred = "100" + LanguageUtil.getText("mall_number");
		
		// Time labels are tested before count labels, and the first equal string wins.
		if(strDay7 == val)
		{
			return GoodsSelectType.SevenDay;
		}
		else if(strDay30 == val)
		{
			return GoodsSelectType.ThirtyDay;
		}
		else if(strForver == val)
		{
			return GoodsSelectType.ForverDay;
		}
		else if(strOne == val)
		{
			return GoodsSelectType.OneNum;
		}
		else if(strTen == val)
		{
			return GoodsSelectType.TenNum;
		}
		else if(strHundred == val)
		{
			return GoodsSelectType.HundredNum;
		}
		return GoodsSelectType.None;
	}
	
	/// <summary>
	/// 物品选择类型
	/// </summary>
	public enum GoodsSelectType
	{
		SevenDay,
		ThirtyDay,
		ForverDay,
		OneNum,
		TenNum,
		HundredNum,
		None,
	}
	
	/// <summary>
	/// 列表类型
	/// </summary>
	public enum PopListType
	{
		SaveImage,
		Item,
	}
}
