/*
 * Builds the shop item table once from a comma-separated text asset, keeping only items whose
 * gender fits the default account. Each row fills an AssetData with index, item ID, price and two
 * flags. Icon and name are then taken from ItemDataConfig, so item definitions must be loaded
 * first. The result is true only when the table started empty and the whole file was read without
 * an exception or a missing account.
 */
using System;
using UnityEngine;

public class MallConfig : MonoBehaviour
{
	public static bool LoadMallConfig()
	{
        ExpConfig.OffLineBagData();
        // A non-empty table means the mall was already loaded, so this returns false without
        // reloading.
        if (GameMain.instance.m_localGameData.shopItemTable.Count != 0)
        {
            return false;
        }
		try
		{
            TextAsset textAsset = ResManager.Load("Configs/MallItems") as TextAsset;
			if (textAsset == null)
				return false;
			string strContent = textAsset.text;

            string[] lines = strContent.Split(new char[]
            {
                '\r',
                '\n'
            }, StringSplitOptions.RemoveEmptyEntries);
            int num = 0;
            string[] array = lines;
            for (int i = 0; i < array.Length; i++)
            {
                string text = array[i];
                // A line of only spaces is skipped like a comment.
                if (text.Trim().Length > 0 && text.Trim()[0] != '#')
                {
                    string[] array2 = text.Split(new char[]
                    {
                        ','
                    });
                    // The first non-comment line is the header and is skipped; num only marks that
                    // it has been seen.
                    if (num == 0)
                    {
                        num++;
                    }
                    else if (array2.Length > 0)
                    {
                        AssetData assetData = new AssetData();
                        int num2 = 0;
                        string[] array3 = array2;
                        // num2 advances for every field, empty or not, so columns keep their
                        // positions; columns 2 to 4 and any past 7 are ignored. For example, the
                        // row "3,1001,x,y,z,500,1,0" gives index 3, item 1001, price 500,
                        // iNewGoods 1 and iSellWell 0.
                        for (int j = 0; j < array3.Length; j++)
                        {
                            string text2 = array3[j];
                            string text3 = text2.Trim();
                            if (!string.IsNullOrEmpty(text3))
                            {
                                switch (num2)
                                {
                                    case 0:
                                        assetData.mall_item_idx = ushort.Parse(text3);
                                        break;
                                    case 1:
                                        assetData.item_id = uint.Parse(text3);
                                        break;
                                    case 5:
                                        assetData.itemPrice = uint.Parse(text3);
                                        break;
                                    case 6:
                                        assetData.iNewGoods = byte.Parse(text3);
                                        break;
                                    case 7:
                                        assetData.iSellWell = byte.Parse(text3);
                                        break;
                                }
                            }
                            num2++;
                        }
                        dLocalAccountList.AccountInfo defaultAccount = dLocalAccountList.getInstance().getDefaultAccount();
                        // Without a default account the load stops and returns false, keeping the
                        // rows already added.
                        if (defaultAccount == null)
                        {
                            return false;
                        }
                        byte iGender = (byte)defaultAccount.m_gender;
                        // Sex 2 passes for any gender. Otherwise the item's sex must equal the
                        // account gender cast to a byte.
                        if (ItemDataConfig.GetItemSex(assetData.item_id) == 2 || ItemDataConfig.GetItemSex(assetData.item_id) == iGender)
                        {
                            assetData.assetIcon = ItemDataConfig.GetItemIconName(assetData.item_id);
                            assetData.assetName = ItemDataConfig.GetItemName(assetData.item_id);
                            if (GameMain.instance.m_localGameData == null)
                            {
                                return false;
                            }
                            // Keys are the mall index as text; a repeated index keeps the first
                            // row.
                            if (!GameMain.instance.m_localGameData.shopItemTable.ContainsKey(assetData.mall_item_idx.ToString()))
                            {
                                GameMain.instance.m_localGameData.shopItemTable.Add(assetData.mall_item_idx.ToString(), assetData);
                            }
                        }
                    }
                }
            }
		}
		catch (Exception ex)
		{
            // Any parse or lookup exception is logged and gives false, with rows already added
            // left in the table.
            Debug.LogError(ex.ToString());
			return false;
		}
		return true;
	}
}
