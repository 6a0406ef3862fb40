/*
 * Keeps the list of locally remembered accounts and persists it as an XML file, with one Account
 * element per account holding its profile, appearance IDs and a BagInfo list of bag items.
 * getInstance creates the single instance and loads the file on first use. addAccount,
 * updateDefaultAccount and UpdateBag each rewrite the whole file through save. addAccount and
 * updateDefaultAccount clear the default flag on other accounts, and getDefaultAccount returns the
 * first flagged one. save moves that account to the front and then writes only the first three.
 * UpdateBag copies the item manager's items into the default account and adds any missing default
 * suit items.
 */
using System;
using System.Collections;
using UnityEngine;
using System.IO;
using System.Xml;

using System.Collections.Generic;

public class dLocalAccountList
{

    /// <summary>
    /// One stored account. The constructor fills the id, photo name, physical power and both date
    /// strings, and load then overwrites every one of them from the file.
    /// </summary>
    public class AccountInfo
    {
        public AccountInfo()
        {
            //时间戳
            m_id = uUtils.getTimeStamp();
            // The photo name is built from the id; for example, an id of 1234 gives "1234.jpg".
            m_photoName = m_id + ".jpg";
            m_physicalPower = ExpConfig.GetMaxPhysicalPower(1);
            m_sinceDateTime = System.DateTime.Now.ToString();
            m_lastBuyDate = System.DateTime.Today.ToString();

        }

        public string m_id;
        public bool m_isDefault = false;
        public string m_account = string.Empty;
        public string m_password = string.Empty;
        public bool m_isConnectedToServer = true;
        public int m_serverId = 0;
        public bool m_isBinding = false;
        public bool m_isCreate = false;
        public uint m_guid = 0;
        public string m_nickName = string.Empty;
        public string m_tips = string.Empty;
        public int m_level = 1;
        public long m_exp = 0;
        public long m_Gold = 0;
        public long m_BGold = 0;
        public int m_gender = 1;
        public int m_portraitId = 1;
        public string m_photoName = string.Empty;
        public bool m_isUpdatedPhoto = false;
        public bool m_isBelieveServer = false;

        /// <summary>
        /// The two date fields are plain strings made by DateTime.ToString, so their format follows
        /// the current culture.
        /// </summary>
        public int m_physicalPower = 0;
        public string m_sinceDateTime = string.Empty;
        public string m_lastBuyDate = string.Empty;
        public int m_alreadyBuyCount = 0;

        /// <summary>
        /// Only listBag is written by save and read by load; listMall lives in memory only.
        /// </summary>
        public List<AssetData> listBag = new List<AssetData>();
        public List<AssetData> listMall = new List<AssetData>();


        //数据模型
        public byte m_hairIndex;
        public byte m_faceIndex;
        public byte m_suitIndex;

        public uint m_hairID;
        public uint m_faceID;
        public uint m_clothID;
        public uint m_trousesID;
        public uint m_shoesID;
        public uint m_leftstaffID;
        public uint m_wingID;
        public uint m_suitID;
        public uint m_maskID;
        public uint m_stockingsID;
        public uint m_bodyEffectID;
        public uint m_footEffectID;
        public uint m_wristEffectID;

        public uint m_rightstaffID;
        public uint m_upheadID;
        public uint m_shoulderID;
        public uint m_handID;

    }

    #region

    private static dLocalAccountList sInstance = null;

    //文件命名
    public ArrayList m_accountList = new ArrayList();
    /// <summary>
    /// GetClientConfgPath joins this name to a folder that depends on the platform.
    /// </summary>
    private static string LOCAL_DATA_LIST_FILE = "localAccountList.xml";
    /// <summary>
    /// save writes at most this many accounts; any beyond it stay in memory but are gone after the
    /// next load.
    /// </summary>
    private static int SAVE_ACCOUNT_COUNT = 3;

    /// <summary>
    /// Private, so the single instance comes only from getInstance.
    /// </summary>
    private dLocalAccountList()
    {
    }

    /// <summary>
    /// The first call creates the instance and reads the file, so later callers share one list.
    /// </summary>
    public static dLocalAccountList getInstance()
    {
        if (sInstance == null)
        {
            sInstance = new dLocalAccountList();
            sInstance.load();
        }
        return sInstance;
    }
    //文件存储
    private bool load()
    {
        // Returns false with an empty list when the file is absent. Any missing attribute or
        // unparsable value throws, is logged and stops the load with false. Accounts already added
        // before the failure stay in the list.
        try
        {

            m_accountList.Clear();

            string localPath = GetClientConfgPath();

            if (!System.IO.File.Exists(localPath))
            {
                return false;

            }
            XmlDocument doc = new XmlDocument();
            doc.Load(localPath);

            // Only child elements named Account are read, and every attribute listed below is
            // required.
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.Name.Equals("Account"))
                {
                    AccountInfo info = new AccountInfo();
                    info.m_id = node.Attributes["ID"].Value;
                    // bool.Parse accepts the "True"/"False" text that bool.ToString writes in
                    // save.
                    info.m_isDefault = bool.Parse(node.Attributes["Default"].Value);
                    info.m_account = node.Attributes["Account"].Value;
                    info.m_password = node.Attributes["Password"].Value;
                    info.m_serverId = int.Parse(node.Attributes["ServerId"].Value);
                    info.m_isBinding = bool.Parse(node.Attributes["Binding"].Value);
                    info.m_isCreate = bool.Parse(node.Attributes["Create"].Value);
                    info.m_isConnectedToServer = bool.Parse(node.Attributes["Connected"].Value);
                    info.m_guid = uint.Parse(node.Attributes["Guid"].Value);
                    info.m_nickName = node.Attributes["Nick"].Value;
                    info.m_tips = node.Attributes["Tips"].Value;
                    info.m_level = int.Parse(node.Attributes["Level"].Value);
                    info.m_exp = long.Parse(node.Attributes["Exp"].Value);
                    info.m_Gold = long.Parse(node.Attributes["Gold"].Value);
                    info.m_BGold = long.Parse(node.Attributes["BGold"].Value);
                    info.m_gender = int.Parse(node.Attributes["Gender"].Value);
                    info.m_portraitId = int.Parse(node.Attributes["DefaultPhotoIndex"].Value);
                    info.m_photoName = node.Attributes["PhotoName"].Value;
                    info.m_isUpdatedPhoto = bool.Parse(node.Attributes["IsUpdatedPhoto"].Value);
                    info.m_isBelieveServer = bool.Parse(node.Attributes["IsBelieveServer"].Value);
                    info.m_physicalPower = int.Parse(node.Attributes["PhysicalPower"].Value);
                    info.m_sinceDateTime = node.Attributes["SinceDateTime"].Value;
                    info.m_lastBuyDate = node.Attributes["LastBuyDate"].Value;
                    info.m_alreadyBuyCount = int.Parse(node.Attributes["AlreadyBuyCount"].Value);

                    info.m_hairIndex = byte.Parse(node.Attributes["HairIndex"].Value);
                    info.m_faceIndex = byte.Parse(node.Attributes["FaceIndex"].Value);
                    info.m_suitIndex = byte.Parse(node.Attributes["SuitIndex"].Value);

                    info.m_hairID = uint.Parse(node.Attributes["Hair"].Value);
                    info.m_faceID = uint.Parse(node.Attributes["Face"].Value);
                    info.m_clothID = uint.Parse(node.Attributes["Cloth"].Value);
                    info.m_trousesID = uint.Parse(node.Attributes["Trouses"].Value);
                    info.m_shoesID = uint.Parse(node.Attributes["Shoes"].Value);
                    info.m_leftstaffID = uint.Parse(node.Attributes["LeftStaff"].Value);
                    info.m_wingID = uint.Parse(node.Attributes["Wing"].Value);
                    info.m_suitID = uint.Parse(node.Attributes["Suit"].Value);
                    info.m_maskID = uint.Parse(node.Attributes["Mask"].Value);
                    info.m_stockingsID = uint.Parse(node.Attributes["Stockings"].Value);
                    info.m_bodyEffectID = uint.Parse(node.Attributes["BodyEffect"].Value);
                    info.m_footEffectID = uint.Parse(node.Attributes["FootEffect"].Value);
                    info.m_wristEffectID = uint.Parse(node.Attributes["WristEffect"].Value);

                    info.m_rightstaffID = uint.Parse(node.Attributes["RightStaff"].Value);
                    info.m_upheadID = uint.Parse(node.Attributes["UpHead"].Value);
                    info.m_shoulderID = uint.Parse(node.Attributes["Shoulder"].Value);
                    info.m_handID = uint.Parse(node.Attributes["Hand"].Value);

                    //背包信息
                    if (node.ChildNodes.Count != 0)
                    {
                        // Only a BagInfo child is read. Each of its children becomes one
                        // AssetData, whatever its element name, so the BagGrid elements written by
                        // save come back in file order.
                        foreach (XmlNode node1 in node.ChildNodes)
                        {
                            //背包			
                            if (node1.Name == "BagInfo")
                            {
                                XmlNode node2 = node1;
                                {
                                    foreach (XmlNode item in node2.ChildNodes)
                                    {
                                        AssetData temp = new AssetData();
                                        temp.slot_id = ushort.Parse(item.Attributes["SlotID"].Value);
                                        temp.item_id = uint.Parse(item.Attributes["ItemID"].Value);
                                        temp.number = ushort.Parse(item.Attributes["Number"].Value);
                                        temp.isEquipped = byte.Parse(item.Attributes["IsEquipped"].Value);
                                        temp.item_leave_time = uint.Parse(item.Attributes["ItemDeleteTime"].Value);
                                        info.listBag.Add(temp);
                                    }
                                }

                            }
                        }
                    }

                    // An account joins the list only after all of its attributes and bag items
                    // have parsed.
                    m_accountList.Add(info);
                }
            }

        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
            return false;
        }

        return true;

    }
    //存储文件
    public void save()
    {
        // Moving the default account to index 0 keeps it among the accounts written and makes it
        // come first on the next load.
        putTheDefaultToFront();

        string localPath = GetClientConfgPath();


        XmlDocument doc = new XmlDocument();
        // A fresh document each time means the file is fully rewritten, and any account past the
        // limit is dropped from it.
        doc.LoadXml("<AccountList></AccountList>");

        for (int i = 0; i < m_accountList.Count; i++)
        {
            if (i >= SAVE_ACCOUNT_COUNT)
            {
                break;
            }

            AccountInfo info = (AccountInfo)m_accountList[i];

            XmlElement node = doc.CreateElement("Account");
            node.SetAttribute("ID", info.m_id.ToString());
            node.SetAttribute("Default", info.m_isDefault.ToString());
            node.SetAttribute("Account", info.m_account);
            node.SetAttribute("Password", info.m_password);
            node.SetAttribute("ServerId", info.m_serverId.ToString());
            node.SetAttribute("Binding", info.m_isBinding.ToString());
            node.SetAttribute("Create", info.m_isCreate.ToString());
            node.SetAttribute("Connected", info.m_isConnectedToServer.ToString());
            node.SetAttribute("Guid", info.m_guid.ToString());
            node.SetAttribute("Nick", info.m_nickName);
            node.SetAttribute("Tips", info.m_tips);
            node.SetAttribute("Level", info.m_level.ToString());
            node.SetAttribute("Exp", info.m_exp.ToString());
            node.SetAttribute("Gold", info.m_Gold.ToString());
            node.SetAttribute("BGold", info.m_BGold.ToString());
            node.SetAttribute("Gender", info.m_gender.ToString());
            node.SetAttribute("DefaultPhotoIndex", info.m_portraitId.ToString());
            node.SetAttribute("PhotoName", info.m_photoName);
            node.SetAttribute("IsUpdatedPhoto", info.m_isUpdatedPhoto.ToString());
            node.SetAttribute("IsBelieveServer", info.m_isBelieveServer.ToString());
            node.SetAttribute("PhysicalPower", info.m_physicalPower.ToString());
            node.SetAttribute("SinceDateTime", info.m_sinceDateTime);
            node.SetAttribute("LastBuyDate", info.m_lastBuyDate);
            node.SetAttribute("AlreadyBuyCount", info.m_alreadyBuyCount.ToString());

            node.SetAttribute("HairIndex", info.m_hairIndex.ToString());
            node.SetAttribute("FaceIndex", info.m_faceIndex.ToString());
            node.SetAttribute("SuitIndex", info.m_suitIndex.ToString());

            node.SetAttribute("Hair", info.m_hairID.ToString());
            node.SetAttribute("Face", info.m_faceID.ToString());
            node.SetAttribute("Cloth", info.m_clothID.ToString());
            node.SetAttribute("Trouses", info.m_trousesID.ToString());
            node.SetAttribute("Shoes", info.m_shoesID.ToString());
            node.SetAttribute("LeftStaff", info.m_leftstaffID.ToString());
            node.SetAttribute("Wing", info.m_wingID.ToString());
            node.SetAttribute("Suit", info.m_suitID.ToString());
            node.SetAttribute("Mask", info.m_maskID.ToString());
            node.SetAttribute("Stockings", info.m_stockingsID.ToString());
            node.SetAttribute("BodyEffect", info.m_bodyEffectID.ToString());
            node.SetAttribute("FootEffect", info.m_footEffectID.ToString());
            node.SetAttribute("WristEffect", info.m_wristEffectID.ToString());

            node.SetAttribute("RightStaff", info.m_rightstaffID.ToString());
            node.SetAttribute("UpHead", info.m_upheadID.ToString());
            node.SetAttribute("Shoulder", info.m_shoulderID.ToString());
            node.SetAttribute("Hand", info.m_handID.ToString());

            // A BagInfo element is written even for an empty bag; each bag item becomes a BagGrid
            // child with the five attributes load reads back.
            XmlElement subNode = doc.CreateElement("BagInfo");
            node.AppendChild(subNode);
            for (int j = 0; j < info.listBag.Count; j++)
            {
                XmlElement sub = doc.CreateElement("BagGrid");
                subNode.AppendChild(sub);
                AssetData data = info.listBag[j];
                sub.SetAttribute("SlotID", data.slot_id.ToString());
                sub.SetAttribute("ItemID", data.item_id.ToString());
                sub.SetAttribute("Number", data.number.ToString());
                sub.SetAttribute("IsEquipped", data.isEquipped.ToString());
                sub.SetAttribute("ItemDeleteTime", data.item_leave_time.ToString());
            }
            doc.DocumentElement.AppendChild(node);

        }

        // Overwrites the file at localPath; I/O errors are not caught here and reach the caller.
        doc.Save(localPath);
    }
    /// <summary>
    /// Appends data as the newest entry, first removing an existing account with the same name.
    /// When data is default, every other account loses its default flag, and a non-default data
    /// leaves the flags alone. A replaced account moves to the end, although save then brings the
    /// default one to the front. Writes the file and returns data.
    /// </summary>
    public AccountInfo addAccount(AccountInfo data)
    {
        bool isRepeat = false;
        AccountInfo repeatAcc = null;

        foreach (AccountInfo info in m_accountList)
        {

            if (info.m_account == data.m_account)
            {
                isRepeat = true;
                repeatAcc = info;
            }
            else
            {
                if (data.m_isDefault)
                {
                    info.m_isDefault = false;
                }
            }

        }
        if (isRepeat)
        {
            m_accountList.Remove(repeatAcc);
        }

        m_accountList.Add(data);
        save();
        return data;
    }
    /// <summary>
    /// Matches by account name, so info need not be the object held in the list. Every name match
    /// becomes default, every other account loses the flag, and the file is saved.
    /// </summary>
    public void updateDefaultAccount(AccountInfo info)
    {
        foreach (AccountInfo item in m_accountList)
        {
            item.m_isDefault = false;
            if (info.m_account.Equals(item.m_account))
            {
                item.m_isDefault = true;
            }
        }
        save();
    }
    /// <summary>
    /// Refreshes the open inventory panel, then rebuilds the default account's bag from the item
    /// manager and appends the default suit items it lacks before saving. With no default account,
    /// getDefaultAccount returns null and the call to listBag.Clear throws.
    /// </summary>
    public void UpdateBag()
    {
        if (PanelManager.instance.IsPanelShowing(LanguageUtil.getText(new string[] { "NewInventoryPanel" })))
        {
            GameObject inventoryObj = GameObject.Find(LanguageUtil.getText(new string[] { "NewInventoryPanel" }));
            BagManage inventory = inventoryObj.GetComponent<BagManage>();
            inventory.ShowInvetoryType(inventory.curClothesType);
        }
        AccountInfo info = this.getDefaultAccount();
        info.listBag.Clear();

        foreach (ushort key in GameMain.instance.GetItemManage().GetPlayerAllItem().Keys)
        {
            AssetData asset = GameMain.instance.GetItemManage().GetItemInfo(key);
            AssetData data = new AssetData();
            data.slot_id = asset.slot_id;
            data.item_id = asset.item_id;
            data.number = asset.number;
            data.isEquipped = asset.isEquipped;
            data.item_leave_time = asset.item_leave_time;
            info.listBag.Add(data);
        }

        List<uint> defaultSuits = SuitConfig.GetDefaultSuits((byte)info.m_gender);
        // New default items get slot numbers after the bag count. With 5 items in the bag, the
        // first added item takes slot 6 and the next takes 7. Items whose ID is already in the bag
        // are skipped and use no slot.
        int index = info.listBag.Count;
        foreach (uint avatarID in defaultSuits)
        {
            if (HasDefaultAvatar(avatarID))
            {
                continue;
            }

            index++;
            AssetData data = new AssetData();

            data.item_id = avatarID;
            data.slot_id = (ushort)index;
            // A default item is equipped only when the player wears nothing of its clothing type.
            data.isEquipped = NeedEquipDefaultAvatar(avatarID);

            info.listBag.Add(data);
            // The added item is registered with the item manager too, so the manager and the saved
            // bag hold the same entries.
            GameMain.instance.GetItemManage().AddItemInformation(data.slot_id, data);
        }

        save();
    }

    /// <summary>
    /// Finds the first bag item of the same clothing type as avatarID in the default account.
    /// Returns 0 when that item is equipped, and 1 when it is not or when no item of that type
    /// exists.
    /// </summary>
    private byte IsDefaultAvatarEquip(uint avatarID)
    {

        InventoryClothesType tempType = AssetData.GetRealItemType(avatarID);

        AccountInfo info = dLocalAccountList.getInstance().getDefaultAccount();
        foreach (AssetData asset in info.listBag)
        {
            InventoryClothesType realType = AssetData.GetRealItemType(asset.item_id);

            if (tempType == realType)
            {
                return asset.isEquipped == 1 ? (byte)0 : (byte)1;
            }
        }
        return 1;

    }

    /// <summary>
    /// Returns 1 when the player's body info has no entry for avatarID's clothing type, and 0 when
    /// that type is already worn.
    /// </summary>
    private byte NeedEquipDefaultAvatar(uint avatarID)
    {
        InventoryClothesType realType = AssetData.GetRealItemType(avatarID);

        Dictionary<InventoryClothesType, ushort> dictionary = GameMain.instance.GetItemManage().GetPlayerBodyInfo();

        //如果已经穿了，则不要再穿默认的
        if (dictionary.ContainsKey(realType))
        {
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// Compares item IDs only, against the default account's bag.
    /// </summary>
    private bool HasDefaultAvatar(uint avatarID)
    {
        AccountInfo info = this.getDefaultAccount();
        foreach (AssetData asset in info.listBag)
        {
            if (asset.item_id == avatarID)
            {
                return true;
            }
        }
        return false;
    }

    public void UpdateMall()
    {

    }
    /// <summary>
    /// Returns the first account with the default flag, or null when none has it, as after a
    /// missing or empty file.
    /// </summary>
    public AccountInfo getDefaultAccount()
    {
        foreach (AccountInfo info in m_accountList)
        {
            if (info.m_isDefault)
            {
                return info;
            }
        }
        return null;
    }
    /// <summary>
    /// Builds the folder persistentDataPath/Data/&lt;id&gt; for the default account and creates it
    /// when absent; this needs a default account to exist.
    /// </summary>
    public string getSaveFolder()
    {
        AccountInfo info = this.getDefaultAccount();

        string path = Application.persistentDataPath + "/Data/" + info.m_id.ToString();

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;

    }
    /// <summary>
    /// The Remove inside the foreach is followed at once by break, so the enumerator never advances
    /// over the changed list. Only the first default account moves to index 0.
    /// </summary>
    public void putTheDefaultToFront()
    {
        AccountInfo _info = null;
        foreach (AccountInfo info in m_accountList)
        {
            if (info.m_isDefault)
            {
                _info = info;
                m_accountList.Remove(info);
                break;
            }
        }
        if (_info != null)
        {
            m_accountList.Insert(0, _info);
        }

    }
    /// <summary>
    /// Matches the account name exactly and returns the first match, or null.
    /// </summary>
    public AccountInfo getAccount(string username)
    {
        foreach (AccountInfo info in m_accountList)
        {
            if (info.m_account.Equals(username))
            {
                return info;
            }
        }
        return null;
    }
    /// <summary>
    /// Standalone Windows and macOS players keep the file beside the game data; the editor and all
    /// other platforms use persistentDataPath.
    /// </summary>
    private string GetClientConfgPath()
    {
        string path = string.Empty;

        if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && !Application.isEditor)
        {
            path = Application.dataPath + "/" + LOCAL_DATA_LIST_FILE;
        }
        else
        {
            path = Application.persistentDataPath + "/" + LOCAL_DATA_LIST_FILE;
        }

        return path;
    }

    #endregion



}
