/*
 * Drives the game offline through Host's helpers, which the using static makes callable as Click,
 * Type and QuickStart. Each test reboots the engine and game first. BootFresh removes saved data,
 * so quick start ends on the role panel, while Boot keeps it and goes straight to the lobby. The
 * tests cover the first-run guest account and role creation, name rules, the saved account list,
 * each lobby button offline, and closing menu panels. They also cover walking on a floor tap,
 * anonymous play, trying on an avatar, loading tips, the download badge and the clear-data toggle.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>Quick start offline into the lobby: the guest account, a new role, the lobby menu.</summary>
public class LobbyTests
{
	/// <summary>
	/// Type sets the input's text directly; nothing validates the name until Submit is clicked.
	/// </summary>
	static void SubmitName(string name)
	{
		Type("PanelParent/CreateRolePanel/NameInput", name);
		Click("PanelParent/CreateRolePanel/Submit");
	}

	// A new run with no saved data, into the lobby with a new male role.
	static void EnterLobby()
	{
		// With no saved data, quick start lands on the role panel, so the clicks below have
		// targets.
		Host.BootFresh(offline: true);
		QuickStart();
		Click("PanelParent/CreateRolePanel/Male");
		SubmitName("舞王阿杰");
		// Half a second of frames lets the lobby open after Submit.
		EngineHost.RunFor(0.5f);
	}

	[Fact]
	public void QuickStartMakesAGuestANewRoleOpensTheLobbyAndTheNextStartGoesStraightThere()
	{
		Host.BootFresh(offline: true);
		QuickStart();

		Assert.NotNull(GameObject.Find("PanelParent/CreateRolePanel"));
		dLocalAccountList.AccountInfo guest = dLocalAccountList.getInstance().getDefaultAccount();
		// The guest exists before any role: m_isCreate only turns true once a valid name is
		// submitted, as the name test checks.
		Assert.Equal("1234567", guest.m_password);
		Assert.False(guest.m_isCreate);
		// The account list is already written to disk at quick start, before a role is made.
		Assert.True(File.Exists(Application.dataPath + "/localAccountList.xml"));
		Click("PanelParent/CreateRolePanel/Portrait");         // the portrait's choice
		Click("PanelParent/ChangePortraitPanel/Close");

		Click("PanelParent/CreateRolePanel/Male");
		// The hair and cloth ids asserted after the second boot check that this choice was saved
		// with the role.
		Click("PanelParent/CreateRolePanel/ArrowRight");
		SubmitName("舞王阿杰");
		EngineHost.RunFor(0.5f);

		Assert.NotNull(GameObject.Find("PanelParent/LobbyPanel"));
		Assert.NotNull(GameObject.Find("PanelParent/ChatSystemPanel"));
		Assert.Null(GameObject.Find("PanelParent/CreateRolePanel"));
		Assert.Equal("离线", GameObject.Find("PanelParent/LobbyPanel/Status").GetComponent<UILabel>().text);

		// The player again: the saved role goes straight to the lobby, dressed as chosen.
		Host.Boot(offline: true);
		QuickStart();

		Assert.NotNull(GameObject.Find("PanelParent/LobbyPanel"));
		Assert.Null(GameObject.Find("PanelParent/CreateRolePanel"));
		Role role = GameMain.instance.GetLocalRoleData();
		Assert.Equal("舞王阿杰", role.char_name);
		// The role was made after clicking Male, and its sex reads back as 0.
		Assert.Equal(0, role.sex);
		Assert.Equal(10010002u, role.hair_item_id);
		Assert.Equal(10030002u, role.cloth_item_id);
		Assert.NotNull(GameObject.Find("Character/ceshi_nan_001_modle/Hair"));
	}

	[Theory]
	[InlineData("", "notice_name_empty")]
	[InlineData("abc", "notice_name_short")]
	[InlineData("一二三四五", "notice_name_long")]
	[InlineData("傻瓜舞王", "notice_name_sensitive")]
	[InlineData("ab cd", "notice_name_have_empty")]
	[InlineData("舞王ab", null)]
	public void ARoleNameNeedsFourToTwelveBytesNoFilterWordAndNoSpace(string name, string message)
	{
		Host.BootFresh(offline: true);
		QuickStart();

		SubmitName(name);

		GameObject box = GameObject.Find("PanelParent/MessageBoxPanel");
		// A null message means the name passes: no message box, the lobby opens and the account is
		// marked created.
		if (message == null)
		{
			Assert.Null(box);
			Assert.NotNull(GameObject.Find("PanelParent/LobbyPanel"));
			Assert.True(dLocalAccountList.getInstance().getDefaultAccount().m_isCreate);
		}
		else
		{
			// The box's text is compared with the localized text of the expected key, and the role
			// panel stays open.
			Assert.Equal(LanguageUtil.getText(message), box.transform.FindChild("content").GetComponent<UILabel>().text);
			Assert.NotNull(GameObject.Find("PanelParent/CreateRolePanel"));
			Assert.False(dLocalAccountList.getInstance().getDefaultAccount().m_isCreate);
		}
	}

	[Fact]
	public void TheAccountListKeepsThreeAccountsDefaultFirstAndReadsThemBack()
	{
		Host.BootFresh(offline: true);
		dLocalAccountList list = dLocalAccountList.getInstance();
		// Four accounts are added, the third as default; the reload below yields acc3, acc1, acc2,
		// so acc4 is dropped and the default moves to the front.
		for (int i = 1; i <= 4; i++)
		{
			dLocalAccountList.AccountInfo info = new dLocalAccountList.AccountInfo();
			info.m_account = "acc" + i;
			info.m_password = "pw" + i;
			info.m_isDefault = i == 3;
			info.m_nickName = "舞者" + i;
			info.m_hairID = (uint)(10010000 + i);
			list.addAccount(info);
		}
		// The same account again replaces the saved one.
		dLocalAccountList.AccountInfo again = new dLocalAccountList.AccountInfo();
		again.m_account = "acc3";
		again.m_password = "new";
		again.m_isDefault = true;
		again.m_nickName = "新舞者";
		list.addAccount(again);

		// Clearing the private singleton makes getInstance build a new list, so the asserts check
		// what was read back, not the objects in memory.
		typeof(dLocalAccountList).GetField("sInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		dLocalAccountList reloaded = dLocalAccountList.getInstance();

		Assert.Equal(new[] { "acc3", "acc1", "acc2" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<dLocalAccountList.AccountInfo>(reloaded.m_accountList), a => a.m_account)));
		dLocalAccountList.AccountInfo first = reloaded.getDefaultAccount();
		Assert.Same(reloaded.m_accountList[0], first);
		Assert.Equal("new", first.m_password);
		Assert.Equal("新舞者", first.m_nickName);
		// Index 2 is acc2, whose hair id was 10010000 + 2 = 10010002.
		Assert.Equal(10010002u, ((dLocalAccountList.AccountInfo)reloaded.m_accountList[2]).m_hairID);
		// Only acc3 is default after the reload; acc2 keeps its false flag.
		Assert.False(((dLocalAccountList.AccountInfo)reloaded.m_accountList[2]).m_isDefault);
	}

	[Theory]
	[InlineData("Practice", "LocalMusicPanel")]
	[InlineData("Task", "Challenge/ChallengePanel")]
	[InlineData("Setting", "SettingPanel")]
	[InlineData("Store", "NewMallPanel")]
	[InlineData("Wardrobe", "NewInventoryPanel")]
	[InlineData("Shop", "NewMallPanel")]
	[InlineData("Rank", "Panel_Rank_List")]
	[InlineData("Portrait", "PersonalPanel")]
	[InlineData("GameLobby", null)]
	[InlineData("Person", null)]
	[InlineData("Friend", null)]
	[InlineData("Channel", null)]
	[InlineData("Match", null)]
	public void EachLobbyButtonOpensItsPanelOrOfflineSaysALoginIsNeeded(string button, string panel)
	{
		EnterLobby();

		Click("PanelParent/LobbyPanel/" + button);

		// A button with a panel hides the lobby; a null panel means the lobby stays and the tips
		// label shows the login notice.
		if (panel != null)
		{
			Assert.True(PanelManager.instance.IsPanelShowing(panel));
			Assert.False(PanelManager.instance.IsPanelShowing("LobbyPanel"));
		}
		else
		{
			Assert.True(PanelManager.instance.IsPanelShowing("LobbyPanel"));
			Assert.Equal(LanguageUtil.getText("notice_log_in"), GameObject.Find("PanelParent/TipsPanel/Label").GetComponent<UILabel>().text);
		}
	}

	[Theory]
	[InlineData("Task", "Challenge/ChallengePanel", "Close")]
	[InlineData("Rank", "Panel_Rank_List", "Close")]
	[InlineData("Portrait", "PersonalPanel", "Back")]
	[InlineData("Wardrobe", "NewInventoryPanel", "Close")]
	[InlineData("Store", "NewMallPanel", "Close")]
	public void ClosingAPanelOfTheMenuGoesBackToTheLobby(string button, string panel, string close)
	{
		EnterLobby();
		Click("PanelParent/LobbyPanel/" + button);
		GameObject closeButton = PanelManager.instance.GetPanel(panel).transform.FindChild(close).gameObject;

		// OnClick is sent straight to the close button, skipping Host.Click's collider check and
		// press, then 0.2 s of frames.
		closeButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineHost.RunFor(0.2f);

		Assert.True(PanelManager.instance.IsPanelShowing("LobbyPanel"));
		Assert.False(PanelManager.instance.IsPanelShowing(panel));
	}

	[Fact]
	public void ATapOnTheFloorWalksTheCharacterThere()
	{
		EnterLobby();
		EngineHost.RunFor(3f);   // the first relax animation, which stops a walk, is over; the next is 8 s on
		GameObject floor = GameObject.Find("Floor");
		Camera camera3D = GameObject.Find("Def_Camera").camera;
		Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		// Only the ray the 3D camera casts through the screen centre hits the floor, at distance
		// 5; every other ray gets no hit.
		EngineHost.RaycastHook = delegate (Ray ray)
		{
			Ray own = camera3D.ScreenPointToRay(centre);
			if (own.origin != ray.origin || own.direction != ray.direction)
				return null;
			return new RaycastHit(floor.collider, floor.transform.position, 5f);
		};
		try
		{
			// Mouse down and up over two frames make a tap at the centre.
			Input.SetMouse(centre, true);
			EngineHost.RunFrame();
			Input.SetMouse(centre, false);
			EngineHost.RunFrame();
		}
		finally
		{
			// The hook is cleared even if a frame throws, so later code gets no fake hits.
			EngineHost.RaycastHook = null;
		}
		EngineHost.RunFor(3f);

		// After 3 s of frames the character must stand exactly at the floor object's position.
		Assert.Equal(floor.transform.position, GameMain.instance.m_localCharGameObject.transform.position);
	}

	[Fact]
	public void PlayingAnonymouslyMakesADeviceAccountWhenThereIsNoneElseReentersTheLobby()
	{
		EnterLobby();
		// With the saved account, anonymous play keeps the role and the lobby.
		Click("PanelParent/LobbyPanel/Cryptonym");
		EngineHost.RunFor(0.5f);
		Assert.NotNull(GameObject.Find("PanelParent/LobbyPanel"));
		Assert.Equal("舞王阿杰", GameMain.instance.GetLocalRoleData().char_name);

		// With the in-memory list emptied, the next click makes a device account: the prefs then
		// hold the device id as Account and the guest password.
		dLocalAccountList.getInstance().m_accountList.Clear();
		Click("PanelParent/LobbyPanel/Cryptonym");

		Assert.NotNull(GameObject.Find("PanelParent/CreateRolePanel"));
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, PlayerPrefs.GetString("Account"));
		Assert.Equal("1234567", PlayerPrefs.GetString("Password"));
	}

	[Fact]
	public void TryingAnAvatarDressesTheModelAndTheLoadingTipsShowEveryTip()
	{
		EnterLobby();
		Click("PanelParent/LobbyPanel/TryAvatar");

		Avatar avatar = GameMain.instance.m_localCharGameObject.GetComponent<Avatar>();
		// assetsList is untyped, so each entry is cast to UsedAsset.
		Assert.Contains(avatar.assetsList.ToArray(), a => ((Avatar.UsedAsset)a).partName == "Hair" && ((Avatar.UsedAsset)a).assetID == 10010002);

		// While the lobby loads (LoginWith.StartShowHall turns the tips on), they go round every one.
		Host.BootFresh(offline: true);
		// The tips are switched on directly on the loading panel after a fresh boot.
		GameObject.Find("PanelParent/LoadingPanel").GetComponent<LoadingAction>().IsEnableLoadingTip = true;
		UILabel tip = GameObject.Find("PanelParent/LoadingPanel/TipText").GetComponent<UILabel>();
		System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
		// Four samples one second apart: seen holds at most four texts, so it matches the distinct
		// tip count only if every distinct tip appeared.
		for (int i = 0; i < 4; i++)
		{
			EngineHost.RunFor(1f);
			seen.Add(tip.text);
		}
		Assert.Equal(new System.Collections.Generic.HashSet<string>(AppInfo.LoadingTips).Count, seen.Count);
	}

	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void TheDownloadBadgeShowsOnlyOnTheLiteVersion(bool fullVersion, bool shown)
	{
		Host.BootFresh(offline: true);
		// IsFullVersion is static and outlives the test, so it is restored in finally.
		bool wasFull = AppInfo.IsFullVersion;
		AppInfo.IsFullVersion = fullVersion;
		try
		{
			QuickStart();
			SubmitName("舞王阿杰");
			EngineHost.RunFor(0.5f);

			Assert.Equal(shown, PanelManager.instance.GetPanel("LobbyPanel").transform.FindChild("Setting/DownloadBadge").gameObject.activeSelf);
		}
		finally
		{
			AppInfo.IsFullVersion = wasFull;
		}
	}

	[Fact]
	public void ClearDataTogglesTheWipeOfThePrefsOnQuit()
	{
		EnterLobby();
		// A saved key whose presence after a quit shows whether the prefs were wiped.
		PlayerPrefs.SetInt("ChannelKey", 3);

		Click("PanelParent/LobbyPanel/ClearData");
		Assert.True(glButtonsEvents.ClearGameData);
		Click("PanelParent/LobbyPanel/ClearData");
		Assert.False(glButtonsEvents.ClearGameData);
		// Calling OnApplicationQuit directly runs the quit path, where the wipe happens only while
		// ClearGameData is true.
		GameMain.instance.OnApplicationQuit();
		Assert.True(PlayerPrefs.HasKey("ChannelKey"));      // toggled back off: nothing is wiped

		Click("PanelParent/LobbyPanel/ClearData");
		Assert.True(PlayerPrefs.HasKey("ChannelKey"));      // kept until the quit
		GameMain.instance.OnApplicationQuit();
		Assert.False(PlayerPrefs.HasKey("ChannelKey"));
	}
}
