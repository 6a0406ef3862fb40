/*
 * Tests of a player's profile page, driven through the game's UI against a live game server run
 * inside the test process. xUnit builds a new instance for each test, so each test gets its own
 * servers and a fresh PNG that the photo picker returns through an environment variable; Dispose
 * removes both. Helpers create other roles straight in the server's World, open a page with Visit
 * or OpenOwnPage, and poll with RunUntil for UI text, tips or server state. Every access to World
 * is made under lock on it, because the server's own threads use the same objects. A test calls
 * Login before opening any page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using SRole = GameServer.Role;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>Profiles against the stand-in server (stubs/GameServer/Profiles.cs): a player's page, names,
/// follows and flowers, portraits and head photos, the album, and the page's older content.</summary>
public class ProfileTests : IDisposable
{
	/// <summary>
	/// These settings give every new role starting items. The flower test relies on having exactly
	/// two gifts before the next one fails, and the rename test checks that card 30030003 gets used
	/// up.
	/// </summary>
	readonly ServerTests.Online m_online = new ServerTests.Online("start_items=30010004:2,30030003:1");
	readonly Server m_server;
	/// <summary>
	/// A fresh Guid in "N" form (32 hex digits) makes the file name unique to this instance, so
	/// repeated or parallel runs never share or overwrite a picked file.
	/// </summary>
	readonly string m_picked = Path.Combine(Path.GetTempPath(), "game-tests-picked-" + Guid.NewGuid().ToString("N") + ".png");

	// The servers (ServerTests.Online) and a picture for the photo picker to hand back.
	public ProfileTests()
	{
		m_server = m_online.Server;
		// File.Copy throws if the target exists, which the unique name avoids. Tests compare the
		// bytes the server receives against this copy of blank.png.
		File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources/ItemIcons/blank.png"), m_picked);
		Environment.SetEnvironmentVariable(Native.NativePlugins.PICKER_FILE_SETTING, m_picked);
	}

	/// <summary>
	/// The variable is cleared before the file is deleted, so nothing that reads the setting
	/// afterwards is pointed at a missing file.
	/// </summary>
	public void Dispose()
	{
		Environment.SetEnvironmentVariable(Native.NativePlugins.PICKER_FILE_SETTING, null);
		File.Delete(m_picked);
		m_online.Dispose();
	}

	const string Page = "PanelParent/PersonalCenterPanelNew/";

	// Another player, as his own device left him on the server.
	SRole AddPlayer(string name, byte sex = 1)
	{
		lock (m_server.World)
		{
			// The page tests expect this role to show the signature text and a level of 2.
			SRole r = m_server.World.NewRole(name, "爱跳舞", 2, sex, 2);
			// Attaching the role to an account makes it look to the server like a player who has
			// logged in before and is now offline.
			m_server.World.AddAccount("acc-" + name, "abc123", true).Role = r;
			return r;
		}
	}

	SRole Self
	{
		// Finds the role of the character the game is logged in as. The lock covers only the
		// lookup, so callers reading the role's fields take the lock again themselves.
		get { lock (m_server.World) return m_server.World.FindRole(GameMain.instance.m_localCharGUID); }
	}

	// Visit from a player's action popup (csOperationController.OnClickVisit), until the page has him.
	internal static void Visit(SRole r)
	{
		// Going back first matters when the same player is visited twice in a row. Without it, the
		// name check below would pass at once on the old page's data instead of waiting for the
		// new reply.
		if (PanelManager.instance.IsPanelShowing("PersonalCenterPanelNew"))
			Click(Page + "Back");
		// Builds the action popup's component on a throwaway object and fires its click handler by
		// SendMessage, the way a button press reaches it.
		csOperationController op = new GameObject("op").AddComponent<csOperationController>();
		op.m_playerInfo = new csPlayerItemController.PlayerInfo(r.Guid, r.Name, r.Sex, (int)r.Portrait);
		op.SendMessage("OnClickVisit", null);
		// Waits for both the visited name and the closing of the waiting panel, then runs 0.2 s
		// more so the page can fill in the rest of its parts.
		Assert.True(RunUntil(() => pMananger.instance.personalInfo.name == r.Name && !PanelManager.instance.IsPanelShowing("WaitingPanel")));
		EngineHost.RunFor(0.2f);
	}

	// One's own page, from the lobby's Person button.
	static void OpenOwnPage()
	{
		Click("PanelParent/LobbyPanel/Person");
		// The page counts as open once its name label shows the local character's name and no
		// waiting panel is left.
		Assert.True(RunUntil(() => Text(Page + "Info/Name/Label") == GameMain.instance.GetLocalRoleData().char_name
			&& !PanelManager.instance.IsPanelShowing("WaitingPanel")));
		EngineHost.RunFor(0.2f);
	}

	/// <summary>
	/// Resolves the language key to its text, then polls for up to 3 s until that text appears in a
	/// tip under any direct child of PanelParent or in the message box's content.
	/// </summary>
	static bool Shown(string key)
	{
		string text = LanguageUtil.getText(key);
		return RunUntil(() =>
		{
			foreach (Transform panel in GameObject.Find("PanelParent").transform)
			{
				tipsPanelController tip = panel.GetComponentInChildren<tipsPanelController>();
				if (tip != null && tip.m_text == text)
					return true;
			}
			return Text("PanelParent/MessageBoxPanel/content") == text;
		}, 3f);
	}

	/// <summary>
	/// Writes the follow straight into the server's record, stamped with the server's clock. The
	/// client learns of it only through a new login.
	/// </summary>
	void Follow(SRole a, SRole b)
	{
		lock (m_server.World)
			a.Follows[b.Guid] = World.Now();
	}

	[Fact]
	public void VisitingAPlayerShowsHisPageWithVisitorsImpressionsAvatarAndHeadPhotoAndCountsTheVisit()
	{
		SRole star = AddPlayer("舞后小美");
		SRole fan = AddPlayer("粉丝阿强", 0);
		lock (m_server.World)
		{
			star.Profile.Flowers = 7;
			// Dated 7200 seconds before now, so the page should show this visit as two hours old.
			star.Profile.Visitors.Add(new KeyValuePair<uint, uint>(fan.Guid, World.Now() - 7200));
			star.Profile.Impressions.Add(new Impression { Guid = fan.Guid, Name = fan.Name, Text = "跳得真好" });
			star.Profile.HeadPhoto = File.ReadAllBytes(m_picked);
			star.Look[17] = 30090003;   // a bought suit, worn
		}
		Login("舞王阿杰");

		Visit(star);

		Assert.Equal("2", Text(Page + "Info/Level"));
		Assert.Equal("爱跳舞", Text(Page + "Info/Tips/Label"));
		Assert.Equal("7", Text(Page + "Info/Flower/Label"));
		Assert.Equal("girl", GameObject.Find(Page + "Info/Gender").GetComponent<UISprite>().spriteName);
		Assert.Equal(("粉丝阿强", "2小时前"), (Text(Page + "Info/Guests/Guest1/Name"), Text(Page + "Info/Guests/Guest1/Time")));
		// Only one visitor was added, so the second guest slot keeps its name label disabled.
		Assert.False(GameObject.Find(Page + "Info/Guests/Guest2").GetComponent<pGuestController>().m_nameLabel.enabled);
		Assert.Equal("跳得真好", Text(Page + "Panel_personality/impress/ListItem0/impress"));
		// The client derives the coat it puts on the model from the suit worn in slot 17.
		Assert.Equal(10031003u, GameMain.instance.m_otherCharGameObject.GetComponent<CharacterData>().RoleData.cloth_item_id);   // the suit's coat
		// The head photo is cached under persistentDataPath/Photos, named by the role's guid.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Photos", star.Guid + ".jpg")));
		// The follow button shows because the local role does not follow this player yet.
		Assert.True(GameObject.Find(Page + "Info/Add").activeSelf);
		// The visit just made is stored at index 0, ahead of the earlier visitor.
		lock (m_server.World)
			Assert.Equal(Self.Guid, star.Profile.Visitors[0].Key);
	}

	[Theory]
	[InlineData("", "notice_name_empty")]
	[InlineData("abc", "notice_name_short")]
	[InlineData("名字太长了一点", "notice_name_long")]      // 21 UTF-8 bytes
	[InlineData("9号舞者", "142")]                          // the server's rule
	[InlineData("舞王阿凯", null)]
	public void EditingTheNameChecksItsLengthThenTheServerRenamesOrRefusesAndTheSignatureIsSaved(string name, string refusal)
	{
		Login("舞王阿杰");
		OpenOwnPage();
		Click(Page + "Info/Edit");
		Type(Page + "Info/Name", name);
		Type(Page + "Info/Tips", "今天也要跳舞");

		Click(Page + "Info/OK");

		// A valid name is saved both in the local account list and on the server, together with
		// the signature.
		if (refusal == null)
		{
			Assert.True(RunUntil(() => dLocalAccountList.getInstance().getDefaultAccount().m_nickName == name));
			Assert.True(RunUntil(() => dLocalAccountList.getInstance().getDefaultAccount().m_tips == "今天也要跳舞"));
			lock (m_server.World)
				Assert.Equal((name, "今天也要跳舞"), (Self.Name, Self.Tips));
			Assert.Equal(("今天也要跳舞", name), (Text(Page + "Info/Tips/Label"), GameMain.instance.GetLocalRoleData().char_name));
		}
		else if (refusal == "142")
		{
			// The server's refusal 142 comes back as a message box with that error's text, and the
			// name label reverts to the old name.
			Assert.True(RunUntil(() => Text("PanelParent/MessageBoxPanel/content") == ErrorString.GetErrorString(142)));
			Assert.True(RunUntil(() => Text(Page + "Info/Name/Label") == "舞王阿杰"));
			lock (m_server.World)
				Assert.Equal("舞王阿杰", Self.Name);
		}
		else
		{
			// These refusals come from client-side checks before anything is sent, so the server
			// keeps the old name and never receives the signature either.
			Assert.True(Shown(refusal));
			lock (m_server.World)
				Assert.Equal(("舞王阿杰", false), (Self.Name, Self.Tips == "今天也要跳舞"));
		}
	}

	[Fact]
	public void FollowingGivingFlowersWhileTheyLastAndUnfollowingReachTheServer()
	{
		SRole star = AddPlayer("舞后小美");
		Login("舞王阿杰");
		Visit(star);

		Click(Page + "Info/Add");
		Assert.True(RunUntil(() => CreateSocialityList.HasRelation(star.Name, CreateSocialityList.SocialityRelation.SR_Attention)));
		// Once followed, the follow button is gone from the page.
		Assert.False(GameObject.Find(Page + "Info/Add") != null);
		// The player starts with no flowers, so the label is expected to read 1 and then 2.
		for (int i = 1; i <= 2; i++)
		{
			Click(Page + "Info/Flower");
			Assert.True(RunUntil(() => Text(Page + "Info/Flower/Label") == i.ToString()));
		}
		// The two starting flowers are spent, so the third gift is refused and the server's count
		// stays at 2.
		Assert.False(GameMain.instance.GetItemManage().GetPlayerIsOwnItem(pDataLib.ITEM_FLOWER_ID));
		Click(Page + "Info/Flower");
		Assert.True(Shown("gift_flower_fail"));
		lock (m_server.World)
			Assert.Equal(2u, star.Profile.Flowers);

		// Visiting again reloads the page with the unfollow button in place of the follow button.
		Visit(star);
		Click(Page + "Info/Delete");
		Click("PanelParent/MessageBoxPanel/btn_yes");
		Assert.True(RunUntil(() => !CreateSocialityList.HasRelation(star.Name, CreateSocialityList.SocialityRelation.SR_Attention)));
		lock (m_server.World)
			Assert.Empty(Self.Follows);
	}

	[Theory]
	[InlineData(4, true, false, "discuss_exceed_limit")]
	[InlineData(0, false, false, "discuss_fail_friend")]
	[InlineData(1, true, true, "discuss_fail_repeat")]
	[InlineData(1, true, false, "discuss_success")]
	public void AnImpressionNeedsRoomOnThePageAMutualFollowAndNoneWrittenBefore(int written, bool mutual, bool mine, string shown)
	{
		SRole star = AddPlayer("舞后小美");
		lock (m_server.World)
		{
			// When mine is true, the first impression carries the local role's name, which is what
			// the repeat check is expected to catch.
			for (int i = 0; i < written; i++)
				star.Profile.Impressions.Add(new Impression { Guid = 1 + (uint)i, Name = mine && i == 0 ? "舞王阿杰" : "路人" + i, Text = "印象" + i });
		}
		Login("舞王阿杰");
		if (mutual)
		{
			Follow(Self, star);
			Follow(star, Self);
			Relogin();      // the friend list with the relation comes at login
			// The mutual follow shows on the client as a fans relation.
			Assert.True(RunUntil(() => CreateSocialityList.HasRelation(star.Name, CreateSocialityList.SocialityRelation.SR_Fans)));
		}
		Visit(star);

		Click(Page + "Panel_personality/btn_modify_impress");
		// For every refusal the confirm button never appears, so the test ends here.
		if (shown != "discuss_success")
		{
			Assert.True(Shown(shown));
			Assert.False(GameObject.Find(Page + "Panel_personality/btn_confirm_impress") != null);
			return;
		}
		Type(Page + "Panel_personality/impress/label_input", "很会跳");
		Click(Page + "Panel_personality/btn_confirm_impress");

		Assert.True(Shown(shown));
		// The new impression is appended at index 1, after the one already written.
		Assert.Equal("很会跳", pMananger.instance.personalInfo.impressList[1].impress);
		lock (m_server.World)
			Assert.Equal("舞王阿杰", star.Profile.Impressions[1].Name);
		Visit(star);
		Assert.Equal("很会跳", Text(Page + "Panel_personality/impress/ListItem1/impress"));
	}

	[Theory]
	[InlineData(1, "OnClickRight", false, 2, "nan2")]
	[InlineData(4, "OnClickRight", false, 1, "nan1")]      // no photo of one's own: round to the first
	[InlineData(4, "OnClickRight", true, 0, "photo")]
	[InlineData(1, "OnClickLeft", false, 4, "nan4")]
	[InlineData(1, "OnClickLeft", true, 0, "photo")]
	public void ThePortraitArrowsCycleTheFourPresetsAndOnesOwnPhoto(int from, string arrow, bool photo, int to, string shown)
	{
		Login("舞王阿杰");
		dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
		// Presets are numbered 1 to 4 and 0 stands for one's own photo. The photo is in the cycle
		// only when its file exists, so from 4 the right arrow goes to 0 with a photo and to 1
		// without one.
		if (photo)
		{
			Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Photos"));
			File.Copy(m_picked, Path.Combine(Application.persistentDataPath, "Photos", account.m_photoName), true);
		}
		OpenOwnPage();
		// Set after the page is open, so the arrow starts from this value rather than from
		// whatever the page loaded.
		account.m_portraitId = from;
		Click(Page + "Info/Edit");
		Click(Page + "Info/PortraitEdit");

		Click(Page + "Info/ChangeMenu/" + (arrow == "OnClickLeft" ? "Left" : "Right"));

		Assert.Equal(to, account.m_portraitId);
		Texture tex = GameObject.Find(Page + "Info/Portrait").GetComponent<UITexture>().mainTexture;
		// Preset texture names start with "nan" or "nv" depending on gender. Mapping both to "nan"
		// lets one expected value serve either gender.
		Assert.Equal(shown, shown == "photo" ? "photo" : tex.name.Replace(account.m_gender == 0 ? "nan" : "nv", "nan"));
		Assert.NotNull(tex);
	}

	[Fact]
	public void AHeadPhotoPickedOnTheDeviceIsKeptAndUploadedAndAnotherPlayerGetsIt()
	{
		Login("舞王阿杰");
		OpenOwnPage();
		Click(Page + "Info/Edit");
		Click(Page + "Info/PortraitEdit");
		Click(Page + "Info/ChangeMenu/Photo");

		Click("PanelParent/ChangePortraitPanel/FromAlbum");

		uint guid = GameMain.instance.m_localCharGUID;
		// The picker hands back the temporary file, and the server must store exactly those bytes
		// as the head photo.
		Assert.True(RunUntil(() => { lock (m_server.World) return Self.Profile.HeadPhoto != null; }));
		Assert.Equal(File.ReadAllBytes(m_picked), Self.Profile.HeadPhoto);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Photos", guid + ".jpg")));
		// After a pick the change panel closes, and the portrait shows a texture.
		Assert.Null(GameObject.Find("PanelParent/ChangePortraitPanel"));
		Assert.NotNull(GameObject.Find(Page + "Info/Portrait").GetComponent<UITexture>().mainTexture);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(2)]
	[InlineData(9)]       // the most an album holds: no slot to add one more
	public void TheAlbumReplyListsItsPhotosFromTheUrlBaseWithAnAddSlotUnderNine(int photos)
	{
		Login("舞王阿杰");
		lock (m_server.World)
		{
			// Photos are stored under keys counted up from NextPhoto; the URL check below expects
			// those keys to start at 1.
			for (int i = 0; i < photos; i++)
				Self.Profile.Album[Self.Profile.NextPhoto++] = File.ReadAllBytes(m_picked);
		}
		OpenOwnPage();

		Click(Page + "Tabs/AlbumTab");

		Assert.True(RunUntil(() => !PanelManager.instance.IsPanelShowing("WaitingPanel")));
		EngineHost.RunFor(0.3f);
		Transform table = GameObject.Find(Page + "Album/Table").transform;
		// An add slot is shown only while the album holds fewer than 9 photos, so 0 photos show 1
		// item, 2 show 3, and 9 show 9.
		Assert.Equal(photos < 9 ? photos + 1 : photos, CountActive(table));
		for (int i = 1; i <= photos; i++)
		{
			pAlbumItemController item = table.FindChild(i.ToString()).GetComponent<pAlbumItemController>();
			// Each photo's address is built from the gate port, the owner's guid and the photo's
			// key.
			Assert.Equal("http://127.0.0.1:" + m_server.GatePort + "/album/" + GameMain.instance.m_localCharGUID + "_" + i + ".jpg", item.m_picUrl);
			Assert.NotNull(item.m_picTex.mainTexture);
		}
	}

	static int CountActive(Transform t)
	{
		// Counts direct children that are active themselves (activeSelf), regardless of whether
		// their parent is active.
		int n = 0;
		foreach (Transform child in t)
		{
			if (child.gameObject.activeSelf)
				n++;
		}
		return n;
	}

	[Fact]
	public void AnAlbumPhotoIsUploadedViewedAndDeletedAndTheOlderAlbumUploadsAndShowsToo()
	{
		Login("舞王阿杰");
		OpenOwnPage();
		Click(Page + "Tabs/AlbumTab");
		Assert.True(RunUntil(() => !PanelManager.instance.IsPanelShowing("WaitingPanel")));

		// The add slot's button opens the upload choices, and picking from the album uploads the
		// temporary file as photo 1.
		Click(Page + "Album/Table/Add/Add");
		Click(Page + "Album/Upload/FromAlbum");
		Assert.True(RunUntil(() => GameObject.Find(Page + "Album/Table/1") != null));
		lock (m_server.World)
			Assert.Equal(File.ReadAllBytes(m_picked), Self.Profile.Album[1]);

		Click(Page + "Album/Table/1/Show");
		pPhotoViewController viewer = PanelManager.instance.GetPanel("PersonalPanel/ShowPhotoPanel").GetComponent<pPhotoViewController>();
		Assert.True(RunUntil(() => viewer.m_photoTex.mainTexture != null));
		viewer.SendMessage("OnClickClose", null);
		Assert.False(PanelManager.instance.IsPanelShowing("PersonalPanel/ShowPhotoPanel"));

		// Edit mode exposes each photo's delete button, and the message box must be confirmed
		// before the server drops the photo.
		Click(Page + "Album/Edit");
		Click(Page + "Album/Table/1/Delete");
		Click("PanelParent/MessageBoxPanel/btn_yes");
		Assert.True(RunUntil(() => { lock (m_server.World) return Self.Profile.Album.Count == 0; }));
		Assert.Null(GameObject.Find(Page + "Album/Table/1"));

		Click(Page + "Old/BtnAlbum");
		Assert.Equal(LanguageUtil.getText("photo_MY"), Text(Page + "Old/OldAlbum/Title"));
		Click(Page + "Old/OldAlbum/Upload");
		Click("PanelParent/GetPicturePanel/FromAlbum");
		Assert.True(RunUntil(() => GameObject.Find(Page + "Old/OldAlbum/2") != null));
		Assert.True(RunUntil(() => GameObject.Find(Page + "Old/OldAlbum/2/PicItem/Picture").GetComponent<UITexture>().mainTexture != null));
		Click(Page + "Old/OldAlbum/2");
		Assert.True(RunUntil(() => GameObject.Find("PanelParent/ShowPicturePanel/Picture").GetComponent<UITexture>().mainTexture != null));
	}

	[Fact]
	public void AFriendsPageFromTheFriendListShowsTheOlderContentWithTheCityAndTheVisitorWishAndImpressionLists()
	{
		SRole star = AddPlayer("舞后小美");
		SRole fan = AddPlayer("粉丝阿强", 0);
		lock (m_server.World)
		{
			star.Wishes.Add(10010002);
			// Dated 60 seconds before now, for the visitor lists of the older content.
			star.Profile.Visitors.Add(new KeyValuePair<uint, uint>(fan.Guid, World.Now() - 60));
			star.Profile.Impressions.Add(new Impression { Guid = fan.Guid, Name = fan.Name, Text = "跳得真好" });
		}
		Login("舞王阿杰");
		Follow(Self, star);
		Relogin();
		// Stands in for a row of the friend list: a label with the player's name and the personal
		// button pointing at it. One frame runs so the components start before the click.
		GameObject friend = new GameObject("Friend");
		friend.AddComponent<UILabel>().text = star.Name;
		friend.AddComponent<Script_Btn_Personal>().labelPlayerName = friend.GetComponent<UILabel>();
		EngineHost.RunFrame();

		friend.SendMessage("OnClick");

		// The last-login line joins the city with the offline text, because this player is not
		// connected.
		Assert.True(RunUntil(() => Text(Page + "Old/Content/LastLogin") == "上海" + LanguageUtil.getText("offline")));
		Assert.Equal((star.Name, "爱跳舞", "LV 2:"), (Text(Page + "Old/Content/Name"), Text(Page + "Old/Content/Essay"), Text(Page + "Old/Content/Level")));
		Assert.NotNull(GameObject.Find(Page + "Old/Content/ScrollableContent/Visitors/Heads/" + fan.Name));
		Assert.Equal(fan.Name, Text(Page + "Panel_Vistor/Panel_Vistor_List/ListItem0/Name"));
		// The wish list panel is not built until its tab is clicked.
		Assert.Null(GameObject.Find(Page + "Wish/Panel_wish"));      // under the wish tab
		Click(Page + "Tabs/WishTab");
		Assert.Equal(GameMain.instance.m_localGameData.allShopItemList[10010002].assetName, Text(Page + "Wish/Panel_wish/Panel_wish_List/ListItem0/itemName"));
		Assert.Equal("跳得真好", Text(Page + "Panel_personality/impress/ListItem0/impress"));
		// This player is already followed, so only the unfollow and message buttons show.
		Assert.Equal((false, true, true), (GameObject.Find(Page + "Old/Content/Add") != null, GameObject.Find(Page + "Old/Content/Remove") != null, GameObject.Find(Page + "Old/Content/SendMsg") != null));
		Assert.Equal(star.Name, pMananger.instance.personalInfo.wishList.Count == 1 ? pMananger.instance.playerName : null);
	}

	[Theory]
	[InlineData(false, "new_name1", "notice_change_name_fail")]
	[InlineData(true, "ab-cd", "notice_username_character")]
	[InlineData(true, "abc", "notice_username_short")]
	[InlineData(true, "new_name1", null)]
	public void SavingTheOlderContentRenamesWithTheRenameCardAndItsRulesAndSavesTheSignature(bool card, string name, string refusal)
	{
		// Replaces the starting items before Login creates the role, so the role starts with the
		// rename card or with nothing at all.
		m_server.World.Settings.Set(card ? "start_items=30030003:1" : "start_items=");
		Login("舞王阿杰");
		OpenOwnPage();
		Click(Page + "Old/Content/EditInfo");
		Type(Page + "Old/Content/ScrollableContent/Edit/InputName", name);
		Type(Page + "Old/Content/ScrollableContent/Edit/InputEssay", "新的签名");

		Click(Page + "Old/Content/Save");

		// The signature reaches the server in every case, even when the rename is refused.
		Assert.True(RunUntil(() => { lock (m_server.World) return Self.Tips == "新的签名"; }));
		if (refusal != null)
		{
			Assert.True(Shown(refusal));
			lock (m_server.World)
				Assert.Equal("舞王阿杰", Self.Name);
			return;
		}
		Assert.True(RunUntil(() => dLocalAccountList.getInstance().getDefaultAccount().m_nickName == name));
		lock (m_server.World)
			Assert.Equal(name, Self.Name);
		Assert.Equal((name, name, "新的签名"), (GameMain.instance.GetLocalRoleData().char_name, Text(Page + "Old/Content/Name"), Text(Page + "Old/Content/Essay")));
		// A successful rename spends the card.
		Assert.True(RunUntil(() => !GameMain.instance.GetItemManage().GetPlayerIsOwnItem(30030003)));   // the card used up
	}

	[Fact]
	public void MoodsWrittenOnOnesOwnPageKeepTheLatestTwo()
	{
		Login("舞王阿杰");
		OpenOwnPage();

		foreach (string mood in new[] { "好开心", "想跳舞" })
		{
			Click(Page + "Panel_personality/btn_modify_mood");
			Type(Page + "Panel_personality/mood/label_input", mood);
			Click(Page + "Panel_personality/btn_confirm_mood");
			// Each new mood becomes mood1, and the one before it moves to mood2; the server keeps
			// two.
			Assert.True(RunUntil(() => pMananger.instance.personalInfo.mood1 == mood && !PanelManager.instance.IsPanelShowing("WaitingPanel")));
		}

		Assert.Equal("好开心", pMananger.instance.personalInfo.mood2);
		Assert.Null(GameObject.Find(Page + "Panel_personality/mood/label_input"));
		Assert.NotNull(GameObject.Find(Page + "Panel_personality/btn_modify_mood"));
		lock (m_server.World)
			Assert.Equal(2, Self.Profile.Moods.Count);
	}

	[Fact]
	public void AMoodWithACommaInItsTextIsShownWhole()
	{
		Login("舞王阿杰");
		OpenOwnPage();
		Click(Page + "Panel_personality/btn_modify_mood");
		Type(Page + "Panel_personality/mood/label_input", "好，开心");
		Click(Page + "Panel_personality/btn_confirm_mood");

		// The full-width comma typed in comes back as an ASCII comma, with the whole text kept in
		// mood1.
		Assert.True(RunUntil(() => pMananger.instance.personalInfo.mood1 == "好,开心" && !PanelManager.instance.IsPanelShowing("WaitingPanel")));
		// The mood's time is today's UTC date in yyyy.MM.dd form.
		Assert.Equal(DateTime.UtcNow.ToString("yyyy.MM.dd"), pMananger.instance.personalInfo.moodTime1);
	}
}
