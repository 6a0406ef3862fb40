using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GameServer;
using SRole = GameServer.Role;
using mobileClientSim;
using UnityEngine;
using Xunit;

/// <summary>Profiles against the stand-in server (stubs/GameServer/Profiles.cs): a player's page, names,
/// follows and flowers, portraits and head photos, the album, and the page's older content.</summary>
public class ProfileTests : IDisposable
{
	readonly Server m_server;
	readonly List<string> m_log = new List<string>();
	readonly string m_resources;
	readonly string m_mirror = Path.Combine(Path.GetTempPath(), "game-tests-profile-" + Guid.NewGuid().ToString("N"));
	readonly string m_picked;

	// The servers on free ports, the game's Resources seen through a copy whose AppInfoXML names this gate (as
	// ServerTests does), and a picture for the photo picker.
	public ProfileTests()
	{
		if (EngineHost.SceneBuilder == null)
			Host.Boot(offline: true);
		m_resources = EngineHost.ResourcesPath;
		Settings s = Settings.Load(Path.Combine(AppContext.BaseDirectory, "settings.txt"));
		foreach (string line in new[] { "gate_port=0", "dispatch_port=0", "game_port=0", "start_items=30010004:2,30030003:1" })
			s.Set(line);
		m_server = new Server(s);
		m_server.Log = line => { lock (m_log) m_log.Add(line); };
		m_server.Start();
		const string appInfo = "Download/Configs/AppInfoXML.xml";
		Directory.CreateDirectory(Path.Combine(m_mirror, "Download/Configs"));
		foreach (string entry in Directory.GetFileSystemEntries(m_resources))
		{
			string link = Path.Combine(m_mirror, Path.GetFileName(entry));
			if (Path.GetFileName(entry) == "Download")
				continue;
			if (Directory.Exists(entry))
				Directory.CreateSymbolicLink(link, entry);
			else
				File.CreateSymbolicLink(link, entry);
		}
		foreach (string entry in Directory.GetFileSystemEntries(Path.Combine(m_resources, "Download/Configs")))
		{
			if (Path.GetFileName(entry) != "AppInfoXML.xml")
				File.CreateSymbolicLink(Path.Combine(m_mirror, "Download/Configs", Path.GetFileName(entry)), entry);
		}
		File.WriteAllText(Path.Combine(m_mirror, appInfo), File.ReadAllText(Path.Combine(m_resources, appInfo))
			.Replace("http://127.0.0.1:8080", "http://127.0.0.1:" + m_server.GatePort));
		EngineHost.ResourcesPath = m_mirror;
		m_picked = Path.Combine(m_mirror, "picked.png");
		File.Copy(Path.Combine(m_resources, "ItemIcons/blank.png"), m_picked);
		Environment.SetEnvironmentVariable(Native.NativePlugins.PICKER_FILE_SETTING, m_picked);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable(Native.NativePlugins.PICKER_FILE_SETTING, null);
		EngineHost.ResourcesPath = m_resources;
		try
		{
			GameNetWork.Release();
			EngineHost.RunFor(0.1f);
		}
		finally
		{
			GameMain.sOpenCheckConnection = false;
			m_server.Stop();
			Directory.Delete(m_mirror, true);
		}
	}

	static bool RunUntil(Func<bool> done, float seconds = 10f)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!done() && DateTime.UtcNow < end)
		{
			EngineHost.RunFrame();
			Thread.Sleep(5);
		}
		return done();
	}

	static void Click(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active " + path);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineHost.RunFrame();
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineHost.RunFor(0.2f);
	}

	static void Type(string path, string text)
	{
		GameObject.Find(path).GetComponent<UIInput>().text = text;
	}

	static string Text(string path)
	{
		GameObject go = GameObject.Find(path);
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	const string Page = "PanelParent/PersonalCenterPanelNew/";

	// Another player, as his own device left him on the server.
	SRole AddPlayer(string name, byte sex = 1)
	{
		lock (m_server.World)
		{
			SRole r = m_server.World.NewRole(name, "爱跳舞", 3, sex, 2);
			m_server.World.AddAccount("acc-" + name, "abc123", true).Role = r;
			return r;
		}
	}

	SRole Self
	{
		get { lock (m_server.World) return m_server.World.FindRole(GameMain.instance.m_localCharGUID); }
	}

	// A new guest online, in the lobby as this name.
	static void Login(string name)
	{
		Host.BootFresh(offline: false);
		Click("PanelParent/LoginPanel/QuickStart");
		EngineHost.RunFor(1f);
		Type("PanelParent/CreateRolePanel/NameInput", name);
		Click("PanelParent/CreateRolePanel/Submit");
		Assert.True(RunUntil(() => GameMain.sIsLogin));
		EngineHost.RunFor(0.3f);
	}

	// Visit from a player's action popup (csOperationController.OnClickVisit), until the page has him.
	static void Visit(SRole r)
	{
		csOperationController op = new GameObject("op").AddComponent<csOperationController>();
		op.m_playerInfo = new csPlayerItemController.PlayerInfo(r.Guid, r.Name, r.Sex, (int)r.Portrait);
		op.SendMessage("OnClickVisit", null);
		Assert.True(RunUntil(() => Text(Page + "Info/Name/Label") == r.Name && !PanelManager.instance.IsPanelShowing("WaitingPanel")));
		EngineHost.RunFor(0.2f);
	}

	[Fact]
	public void VisitingAPlayerShowsHisPageWithVisitorsImpressionsAvatarAndHeadPhotoAndCountsTheVisit()
	{
		SRole star = AddPlayer("舞后小美");
		SRole fan = AddPlayer("粉丝阿强", 0);
		lock (m_server.World)
		{
			star.Profile.Flowers = 7;
			star.Profile.Visitors.Add(new KeyValuePair<uint, uint>(fan.Guid, World.Now() - 7200));
			star.Profile.Impressions.Add(new Impression { Guid = fan.Guid, Name = fan.Name, Text = "跳得真好" });
			star.Profile.HeadPhoto = File.ReadAllBytes(m_picked);
		}
		Login("舞王阿杰");

		Visit(star);

		Assert.Equal("3", Text(Page + "Info/Level"));
		Assert.Equal("爱跳舞", Text(Page + "Info/Tips/Label"));
		Assert.Equal("7", Text(Page + "Info/Flower/Label"));
		Assert.Equal("girl", GameObject.Find(Page + "Info/Gender").GetComponent<UISprite>().spriteName);
		Assert.Equal(("粉丝阿强", "2小时前"), (Text(Page + "Info/Guests/Guest1/Name"), Text(Page + "Info/Guests/Guest1/Time")));
		Assert.False(GameObject.Find(Page + "Info/Guests/Guest2").GetComponent<pGuestController>().m_nameLabel.enabled);
		Assert.Equal("跳得真好", Text(Page + "Panel_personality/impress/ListItem0/impress"));
		Assert.NotNull(GameMain.instance.m_otherCharGameObject);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Photos", star.Guid + ".jpg")));
		Assert.True(GameObject.Find(Page + "Info/Add").activeSelf);
		lock (m_server.World)
			Assert.Equal(Self.Guid, star.Profile.Visitors[0].Key);
	}
}
