using GameServer;
using SRole = GameServer.Role;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>The mall and the bag against the stand-in server (stubs/GameServer/Mall.cs): buying one item or the
/// tried-on outfit, wishes and gifts, trying on, saving, using and dropping what the bag holds.</summary>
public class MallTests
{
	const string Mall = "PanelParent/NewMallPanel/";
	const string Bag = "PanelParent/NewInventoryPanel/";
	const string Buy = "PanelParent/BuyItemPanel/";
	const string Box = "PanelParent/MallImagePanel/";
	const uint Coat = 10031002, Trousers = 10041002, Flower = 30010004;   // a female role's mall (Configs/MallItems)

	// A tap on a 3D button of the scene (EnterSpace_allBuy ...): the mouse goes down and up while rays hit it.
	static void Tap(string name)
	{
		Collider collider = GameObject.Find(name).collider;
		EngineHost.RaycastHook = ray => new RaycastHit(collider, collider.transform.position, 5f);
		try
		{
			Input.SetMouse(Vector3.zero, true);
			EngineHost.RunFrame();
			Input.SetMouse(Vector3.zero, false);
			EngineHost.RunFrame();
		}
		finally
		{
			EngineHost.RaycastHook = null;
		}
		EngineHost.RunFor(0.2f);
	}

	// Whether a tips panel or a message box shows the text.
	static bool Shown(string text)
	{
		foreach (UILabel label in GameObject.Find("PanelParent").GetComponentsInChildren<UILabel>())
		{
			if (label.text == text)
				return true;
		}
		return false;
	}

	// The part of the character's look (BodyUp, BodyDown ...) and what it wears there.
	static int Worn(string part)
	{
		foreach (Avatar.UsedAsset used in GameMain.instance.m_localCharGameObject.GetComponent<Avatar>().assetsList)
		{
			if (used.partName == part)
				return used.assetID;
		}
		return 0;
	}

	// A new guest online with a new (female) role, logged in, in the fitting room or the wardrobe of the lobby.
	static SRole Enter(ServerTests.Online online, string room)
	{
		NewGuestOnline("舞王阿杰");
		EngineHost.RunFor(0.5f);
		Click("PanelParent/LobbyPanel/" + room);
		EngineHost.RunFor(0.5f);
		sWorld = online.Server.World;
		return online.Server.World.Find(dLocalAccountList.getInstance().getDefaultAccount().m_account).Role;
	}

	static World sWorld;   // the server's, whose lock its handlers hold

	static Item Held(SRole role, uint item)
	{
		lock (sWorld)
			return role.Items.Find(x => x.ItemId == item);
	}

	[Theory]
	[InlineData("ClothesTab,ClothesSub/Coat", Coat, 0, "120", 0, 1)]
	[InlineData("ClothesTab,ClothesSub/Coat", Coat, 1, "20", 7, 1)]
	[InlineData("ClothesTab,ClothesSub/Coat", Coat, 2, "40", 30, 1)]
	[InlineData("ItemTab", Flower, 1, "50", 0, 10)]
	[InlineData("ItemTab", Flower, 2, "500", 0, 100)]
	public void BuyingOneItemCostsItsPriceByCountOrRentalAndTheBagGetsIt(string tabs, uint item, int choices, string price, int days, int count)
	{
		using (ServerTests.Online online = new ServerTests.Online())
		{
			SRole role = Enter(online, "Shop");
			foreach (string tab in tabs.Split(','))
				Click(Mall + tab);

			Click(Mall + "Items/MallInventory/1000/ShowItemBtn");
			Assert.Equal(ItemDataConfig.GetItemName(item) + "  " + ItemDescription.GetItemDescription(item), Text(Mall + "ItemDescribe"));
			Assert.NotEmpty(ItemDescription.GetItemDescription(item));
			Click(Mall + "Items/MallInventory/1000/fangru");
			for (int i = 0; i < choices; i++)
				Click(Buy + (count > 1 ? "PopupItem" : "PopupClothes"));
			Assert.Equal(price, Text(Buy + "TotalPrice"));
			Click(Buy + "Pay");

			Assert.True(RunUntil(() => Shown(LanguageUtil.getText("buy_success"))));
			Assert.Equal(1000 - int.Parse(price), role.Gold);
			Assert.Equal(role.Gold, GameMain.instance.GetLocalRoleData().Gold);
			Item held = Held(role, item);
			Assert.Equal(count, held.Count);
			Assert.InRange(held.Expiry, days == 0 ? 0 : World.Now() + days * 86400 - 60, days == 0 ? 0 : World.Now() + days * 86400);
			AssetData inBag = GameMain.instance.GetItemManage().GetItemInfo(held.Slot);
			Assert.Equal((item, (ushort)count, (uint)days), (inBag.item_id, inBag.number, inBag.item_leave_time));
		}
	}

	// The client checks the price of the count or rental it buys against its diamonds; the server refuses what the
	// role's own don't cover (here fewer on the server than the client knows) with CR_NoEnoughGold.
	[Theory]
	[InlineData(100, null, "ClothesTab,ClothesSub/Coat", Coat, "diamond_afford_fail1")]
	[InlineData(1000, 50, "ClothesTab,ClothesSub/Coat", Coat, "111")]
	[InlineData(20, null, "ItemTab", Flower, "buy_success")]
	public void APurchaseTheDiamondsDontCoverIsRefusedAndSaysSo(int gold, int? onServer, string tabs, uint item, string message)
	{
		using (ServerTests.Online online = new ServerTests.Online("start_gold=" + gold))
		{
			SRole role = Enter(online, "Shop");
			if (onServer.HasValue)
				lock (online.Server.World)
					role.Gold = onServer.Value;
			foreach (string tab in tabs.Split(','))
				Click(Mall + tab);
			Click(Mall + "Items/MallInventory/1000/ShowItemBtn");
			Click(Mall + "Items/MallInventory/1000/fangru");

			Click(Buy + "Pay");

			string text = onServer.HasValue ? ErrorString.GetErrorString(uint.Parse(message)) : LanguageUtil.getText(message);
			Assert.True(RunUntil(() => Shown(text), 3f));
			bool bought = message == "buy_success";
			Assert.Equal(bought || onServer.HasValue, online.Logged("CMSG_BUY_MALL_ITEM"));
			Assert.Equal(bought, Held(role, item) != null);
			Assert.Equal(bought ? gold - 5 : onServer ?? gold, role.Gold);
		}
	}

	// The coat is owned, for good or rented; the box has the rest of the outfit, bought for good or for 7 days.
	[Theory]
	[InlineData(false, 0, "90", 0)]
	[InlineData(true, 1, "15", 7)]
	public void TheTriedOnOutfitIsBoughtInOneBoxLessWhatIsOwnedAndTheLookCanBeUndone(bool rented, int choices, string price, int days)
	{
		using (ServerTests.Online online = new ServerTests.Online(rented ? "start_gold=220" : "start_items=" + Coat, rented ? "" : "start_gold=200"))
		{
			SRole role = Enter(online, "Shop");
			Click(Mall + "ClothesTab");
			Click(Mall + "ClothesSub/Coat");
			if (rented)
			{
				Click(Mall + "Items/MallInventory/1000/ShowItemBtn");
				Click(Mall + "Items/MallInventory/1000/fangru");
				Click(Buy + "PopupClothes");
				Click(Buy + "Pay");
				Assert.True(RunUntil(() => GameData.instance.IsItemInBag(Coat)));
				Click(Mall + "ClothesSub/Hair");      // the open tab's button is off (FontTabEvent): away and back
				Click(Mall + "ClothesSub/Coat");
			}
			Assert.Equal("已拥有", Text(Mall + "Items/MallInventory/1000/Bought/Label"));
			Click(Mall + "Items/MallInventory/1000/ShowItemBtn");
			Assert.Null(GameObject.Find(Mall + "Items/MallInventory/1000/fangru"));    // no second coat for sale
			Assert.Equal((int)Coat, Worn("BodyUp"));
			Tap("EnterSpace_returnBuy");
			Assert.Equal(10031001, Worn("BodyUp"));
			Assert.Empty(GameMain.instance.GetItemManage().GetTryonData());

			Click(Mall + "ClothesSub/Hair");
			foreach (string tab in new[] { "Coat", "Trousers", "Shoes" })
			{
				Click(Mall + "ClothesSub/" + tab);
				Click(Mall + "Items/MallInventory/1000/ShowItemBtn");
			}
			Tap("EnterSpace_allBuy");
			EngineHost.RunFor(0.2f);
			Assert.Equal("180", Text(Box + "TotalPrice"));       // trousers and shoes for good, not the owned coat
			Assert.Null(GameObject.Find(Box + "ImageItem/1000"));                 // rows by the tried-on order
			Assert.Equal("90", Text(Box + "ImageItem/1002/Price"));
			Click(Box + "ImageItem/1002/Delete");
			for (int i = 0; i < choices; i++)
				Click(Box + "ImageItem/1001/PopupClothes");
			Assert.Equal(price, Text(Box + "TotalPrice"));       // the trousers, for good or for 7 days
			Click(Box + "Pay");

			// What was bought is worn, and the coat owned for good too; a rented one is not bought again.
			Assert.True(RunUntil(() => Held(role, Trousers) != null && Held(role, Trousers).Equipped == 1 && (rented || Held(role, Coat).Equipped == 1)));
			Assert.Equal(200 - int.Parse(price), role.Gold);
			Assert.Null(Held(role, 10051002));
			Assert.InRange(Held(role, Trousers).Expiry, days == 0 ? 0 : World.Now() + days * 86400 - 60, days == 0 ? 0 : World.Now() + days * 86400);
			Assert.True(RunUntil(() => GameObject.Find("PanelParent/LobbyPanel") != null, 2f));
		}
	}

	[Fact]
	public void AWishIsAddedShownAndRemovedAndAnotherPlayersWishCanBeGiven()
	{
		using (ServerTests.Online online = new ServerTests.Online())
		{
			SRole role = Enter(online, "Shop");
			Click(Mall + "ClothesTab");
			Click(Mall + "ClothesSub/Coat");
			Click(Mall + "Items/MallInventory/1000/ShowItemBtn");
			Click(Mall + "Items/MallInventory/1000/ShowItemBtn");          // the selected tile's tips
			Click("PanelParent/MallWishTips/Wish");
			Assert.True(RunUntil(() => GameMain.instance.GetLocalRoleData().GetAllWishInfo().ContainsKey(Coat)));
			Assert.Equal(new[] { Coat }, role.Wishes);
			Click(Mall + "WishTab");
			Assert.Equal("120", Text(Mall + "Items/MallInventory/1000/itemPrice"));

			// Removed from one's page, the wish tab's list (a mall tile has no delete).
			Click(Mall + "Close");
			Click("PanelParent/LobbyPanel/Person");
			Assert.True(RunUntil(() => !PanelManager.instance.IsPanelShowing("WaitingPanel")));
			Click("PanelParent/PersonalCenterPanelNew/Tabs/WishTab");
			Click("PanelParent/PersonalCenterPanelNew/Wish/Panel_wish/Panel_wish_List/ListItem0");
			Click("PanelParent/ConfirmPanel/btn_confirm");
			Assert.Null(GameObject.Find("PanelParent/PersonalCenterPanelNew/Wish/Panel_wish/Panel_wish_List/ListItem0"));
			Assert.True(RunUntil(() => { lock (sWorld) return role.Wishes.Count == 0; }));
			Click("PanelParent/PersonalCenterPanelNew/Back");
			Click("PanelParent/LobbyPanel/Shop");

			// Another player's wish, as his page lists it: a tile of his wish list, its owner the page's player.
			SRole other;
			lock (online.Server.World)
			{
				other = online.Server.World.AddAccount("dancer01", "abc123", true).Role = online.Server.World.NewRole("老舞者", "", 1, 1, 1);
				other.Wishes.Add(Trousers);
			}
			Click(Mall + "ClothesTab");
			Click(Mall + "ClothesSub/Trousers");
			pMananger.instance.Initialize("老舞者", "NewMallPanel");
			pMananger.instance.personalInfo.name = "老舞者";
			MallItemManage wish = GameObject.Find(Mall + "Items/MallInventory").transform.GetChild(0).GetComponent<MallItemManage>();
			wish.isWish = true;
			wish.wishData = GameMain.instance.m_localGameData.GetMallWishInfo(Trousers);
			wish.SendMessage("OnClickSendGift", wish.gameObject);
			EngineHost.RunFor(0.2f);
			Click(Buy + "PopupClothes");
			Click(Buy + "Pay");

			Assert.True(RunUntil(() => Held(other, Trousers) != null));
			Assert.Empty(other.Wishes);
			Assert.Equal(1000 - 15, role.Gold);
			Assert.InRange(Held(other, Trousers).Expiry, World.Now() + 7 * 86400 - 60, World.Now() + 7 * 86400);

			wish.SendMessage("OnClickSendGift", wish.gameObject);          // the fulfilled wish again: refused, free
			Click(Buy + "Pay");
			Assert.True(RunUntil(() => Shown(ErrorString.GetErrorString(116))));
			Assert.Equal(1000 - 15, role.Gold);
		}
	}

	[Fact]
	public void TheBagListsByTabTriesOnSavesUsesDropsAndCloses()
	{
		using (ServerTests.Online online = new ServerTests.Online("start_items=" + Flower + ":3," + Coat))
		{
			SRole role = Enter(online, "Wardrobe");
			Click(Bag + "ItemTab");
			Assert.Null(GameObject.Find(Bag + "InventoryBG/1001"));
			Assert.Equal("3个", Text(Bag + "InventoryBG/1000/itemNum"));
			Click(Bag + "InventoryBG/1000/ShowItemBtn");
			Click(Bag + "Right/usedItem/useItem_btn");                   // use one flower
			Assert.True(RunUntil(() => Held(role, Flower).Count == 2));
			Assert.True(RunUntil(() => Text(Bag + "InventoryBG/1000/itemNum") == "2个"));

			Click(Bag + "ClothesTab");
			SRole him;                                                    // a man's page (his model) seen first
			lock (sWorld)
				sWorld.AddAccount("acc-him", "abc123", true).Role = him = sWorld.NewRole("阿杰", "", 1, 0, 1);
			ProfileTests.Visit(him);
			Click("PanelParent/PersonalCenterPanelNew/Back");
			Click(Bag + "InventoryBG/1001/ShowItemBtn");                  // the coat: selected and tried on
			Assert.Equal((int)Coat, Worn("BodyUp"));
			Tap("EnterSpace_Recover");
			Assert.Equal(10031001, Worn("BodyUp"));
			Click(Bag + "InventoryBG/1001/ShowItemBtn");
			Tap("EnterSpace_Save");
			Assert.True(RunUntil(() => Shown(LanguageUtil.getText("SaveImage"))));
			Assert.Equal(1, Held(role, Coat).Equipped);
			Assert.Equal(Held(role, Coat).Slot, GameMain.instance.GetItemManage().GetPlayerBodyInfo()[InventoryClothesType.Clothes]);

			Click(Bag + "InventoryBG/1001/ShowItemBtn");
			Assert.Equal("丢弃", Text(Bag + "Right/usedItem/useItem_btn/Drop/Label"));
			Click(Bag + "Right/usedItem/useItem_btn");
			Click("PanelParent/ConfirmPanel/btn_confirm");
			Assert.True(RunUntil(() => Held(role, Coat) == null && !GameData.instance.IsItemInBag(Coat)));
			Assert.True(RunUntil(() => dLocalAccountList.getInstance().getDefaultAccount().listBag.Exists(x => x.item_id == 10031001 && x.isEquipped == 1)));   // the default coat worn again

			Click(Bag + "Lock");
			Assert.Equal("这个格子还没有开放", Text("PanelParent/TipsUI/Label"));
			Click(Bag + "Close");
			Assert.NotNull(GameObject.Find("PanelParent/LobbyPanel"));
		}
	}

	[Fact]
	public void OfflineSavingTheOutfitKeepsItInTheLocalBag()
	{
		using (ServerTests.Online online = new ServerTests.Online("start_items=" + Coat))
			Enter(online, "Wardrobe");         // a session online leaves the bag in the local account
		Host.Boot(offline: true);
		Click("PanelParent/LoginPanel/QuickStart");
		EngineHost.RunFor(1f);
		Click("PanelParent/LobbyPanel/Wardrobe");
		EngineHost.RunFor(0.5f);
		Click(Bag + "InventoryBG/1000/ShowItemBtn");
		Assert.Equal((int)Coat, Worn("BodyUp"));

		Tap("EnterSpace_Save");

		Assert.NotNull(GameObject.Find("PanelParent/LobbyPanel"));
		Host.Boot(offline: true);     // the next run reads the saved bag
		Assert.Equal(1, dLocalAccountList.getInstance().getDefaultAccount().listBag.Find(x => x.item_id == Coat).isEquipped);
	}
}
