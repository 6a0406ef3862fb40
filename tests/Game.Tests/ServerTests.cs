/*
 * Online starts the server on ports the system picks, copies the client's Resources as a temporary
 * tree of links in which AppInfoXML's gate address points at the server's gate port, and points
 * the client at that tree. Tests boot the client through Host, go through the UI, and compare the
 * client state with the server's World. Dispose restores the Resources path, lets the client take
 * the disconnect, stops the server and deletes the tree. The last two tests check the client's
 * frame bytes and TcpConnection's reassembly of frames over a raw loopback socket, without the UI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using mobileClientSim;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>The game online against the stand-in servers (stubs/GameServer), started here on free ports.</summary>
public class ServerTests
{
	// The servers, and the game's Resources seen through a copy whose AppInfoXML names this gate: the boot
	// asks it for the dispatch server, which names the game server.
	internal sealed class Online : IDisposable
	{
		public readonly Server Server;
		/// <summary>
		/// Filled from the server's threads, so it is guarded by a lock on itself here and in
		/// Logged.
		/// </summary>
		public readonly List<string> Log = new List<string>();
		readonly string m_resources = EngineHost.ResourcesPath;
		/// <summary>
		/// A new GUID gives each fixture its own temporary directory.
		/// </summary>
		readonly string m_mirror = Path.Combine(Path.GetTempPath(), "game-tests-resources-" + Guid.NewGuid().ToString("N"));

		public Online(params string[] settings)
		{
			if (EngineHost.SceneBuilder == null)
				Host.Boot(offline: true);     // Host sets its paths on its first boot
			// Read again after the boot, because Host sets its paths on its first boot.
			m_resources = EngineHost.ResourcesPath;
			Settings s = Settings.Load(Path.Combine(AppContext.BaseDirectory, "settings.txt"));
			// Port 0 lets the system choose free ports; the caller's settings come after, so they
			// can replace these.
			foreach (string line in new[] { "gate_port=0", "dispatch_port=0", "game_port=0" })
				s.Set(line);
			foreach (string line in settings)
				s.Set(line);
			Server = new Server(s);
			Server.Log = line => { lock (Log) Log.Add(line); };
			Server.Start();
			const string appInfo = "Download/Configs/AppInfoXML.xml";
			// Mirror leaves out AppInfoXML itself, so the write below creates a real file instead
			// of writing through a link into the real Resources.
			Mirror(m_resources, m_mirror, appInfo);
			File.WriteAllText(Path.Combine(m_mirror, appInfo), File.ReadAllText(Path.Combine(m_resources, appInfo))
				.Replace("http://127.0.0.1:8080", "http://127.0.0.1:" + Server.GatePort));
			// The client is pointed at the mirror only after the server has started and the file
			// is written.
			EngineHost.ResourcesPath = m_mirror;
		}

		// Links to everything but the file on the way to `own`, which the caller writes.
		static void Mirror(string from, string to, string own)
		{
			// own is split into its first segment and the rest; with
			// "Download/Configs/AppInfoXML.xml", Download and then Configs become real
			// directories, and the file itself is skipped one level further down.
			Directory.CreateDirectory(to);
			string[] parts = own.Split('/', 2);
			foreach (string entry in Directory.GetFileSystemEntries(from))
			{
				string name = Path.GetFileName(entry), link = Path.Combine(to, name);
				// Every other entry becomes a link to the original file or directory.
				if (name == parts[0] && parts.Length == 2)
					Mirror(entry, link, parts[1]);
				else if (name == parts[0])
					continue;
				else if (Directory.Exists(entry))
					Directory.CreateSymbolicLink(link, entry);
				else
					File.CreateSymbolicLink(link, entry);
			}
		}

		public bool Logged(string text)
		{
			// True if any log line contains the text as a substring.
			lock (Log)
				return Log.Exists(l => l.Contains(text));
		}

		public void Dispose()
		{
			// The path is restored first, so it is restored even if the shutdown throws.
			EngineHost.ResourcesPath = m_resources;
			try
			{
				GameNetWork.Release();
				// A tenth of a second of frames lets the client handle the dropped connection
				// before the server goes away.
				EngineHost.RunFor(0.1f);          // GameMain takes the disconnect
			}
			finally
			{
				GameMain.sOpenCheckConnection = false;
				Server.Stop();
				Directory.Delete(m_mirror, true);
			}
		}
	}

	// A new run of the player online, quick start with a role named so: the lobby, where glLogin logs the guest in.
	static void QuickStartAs(string name)
	{
		QuickStartOnline();
		Type("PanelParent/CreateRolePanel/NameInput", name);
		Click("PanelParent/CreateRolePanel/Submit");
	}

	/// <summary>
	/// The user name of the client's default local account, which for a quick start is the
	/// generated guest name.
	/// </summary>
	static string Guest
	{
		get { return dLocalAccountList.getInstance().getDefaultAccount().m_account; }
	}

	// An account on the server with a role, as another device would have left it.
	static void AddAccount(Online online, string name, string password, string role)
	{
		// The server runs on other threads, so World is changed under its lock.
		lock (online.Server.World)
			online.Server.World.AddAccount(name, password, true).Role = online.Server.World.NewRole(role, "", 1, 0, 1);
	}

	[Fact]
	public void QuickStartOnlineLogsTheNewGuestInThroughTheDispatchServer()
	{
		// The start items setting is an item id and a count, checked later as item 10010002 with 2
		// of it.
		using (Online online = new Online("start_gold=1500", "start_items=10010002:2"))
		{
			QuickStartAs("舞王阿杰");

			// The client first asks the dispatch server and is then redirected to the game
			// server's address and port.
			Assert.Equal(online.Server.DispatchPort, AppInfo.GameServer.port);
			Assert.Equal("127.0.0.1", AppInfo.GameServer.ipRedirect);
			Assert.Equal(online.Server.GamePort, AppInfo.GameServer.portRedirect);
			Assert.True(RunUntil(() => GameMain.sIsLogin));
			// A fifth of a second lets the lobby's status label catch up after login.
			EngineHost.RunFor(0.2f);
			Assert.Equal("在线", Text("PanelParent/LobbyPanel/Status"));
			Account account = online.Server.World.Find(Guest);
			Assert.Equal("1234567", account.Password);
			Assert.Equal("舞王阿杰", account.Role.Name);
			Assert.Equal(account.Role.Guid, GameMain.instance.m_localCharGUID);
			Assert.Equal(1500, GameMain.instance.GetLocalRoleData().Gold);
			AssetData item = GameMain.instance.GetItemManage().GetItemInfo(0);
			Assert.Equal((10010002u, (ushort)2), (item.item_id, item.number));
			Assert.Equal(100, GameMain.ChannelId);
		}
	}

	[Fact]
	public void ANewerLatestVersionAtTheGateOffersTheUpdateAndIgnoreGoesOnToTheLogin()
	{
		// A latest version newer than the client's makes the gate offer an update before the login
		// panel appears.
		using (Online online = new Online("latest_version=1.0.1"))
		{
			Host.BootFresh(offline: false);

			Assert.Equal(LanguageUtil.getText("new_version_update") + "\n", Text("PanelParent/MessageBoxPanel/content"));
			Assert.Null(GameObject.Find("PanelParent/LoginPanel"));
			Click("PanelParent/MessageBoxPanel/btn_no");
			Assert.NotNull(GameObject.Find("PanelParent/LoginPanel/QuickStart"));
		}
	}

	[Theory]
	[InlineData("abc123", null)]
	[InlineData("abc124", "notice_account_number_error")]
	public void TheLoginPanelEntersTheLobbyAsTheAccountOrShowsTheRefusal(string password, string message)
	{
		using (Online online = new Online())
		{
			AddAccount(online, "dancer01", "abc123", "老舞者");
			QuickStartOnline();
			// The panel is shown directly, and one frame builds it before its fields are typed
			// into.
			PanelManager.instance.ShowPanel("AccountLoginPanel");
			EngineHost.RunFrame();
			Type("PanelParent/AccountLoginPanel/Account", "dancer01");
			Type("PanelParent/AccountLoginPanel/Password", password);

			Click("PanelParent/AccountLoginPanel/Enter");

			if (message == null)
			{
				Assert.True(RunUntil(() => GameMain.sIsLogin));
				EngineHost.RunFor(0.2f);
				Assert.Equal("dancer01", Guest);
				Assert.Equal("老舞者", dLocalAccountList.getInstance().getDefaultAccount().m_nickName);
				Assert.NotNull(GameObject.Find("PanelParent/LobbyPanel"));
			}
			else
			{
				Assert.True(RunUntil(() => Text("PanelParent/MessageBoxPanel/content") == LanguageUtil.getText(message)));
				Assert.False(GameMain.sIsLogin);
				Assert.NotNull(GameObject.Find("PanelParent/AccountLoginPanel"));
			}
		}
	}

	[Theory]
	[InlineData("ab", "secret1", "notice_username_short")]
	[InlineData("new-bie", "secret1", "notice_username_character")]
	[InlineData("newbie_2", "12345", "notice_password_short")]
	[InlineData("dancer01", "secret1", "notice_username_repeat")]
	[InlineData("newbie_2", "secret1", null)]
	public void RegisteringChecksTheNameAndPasswordThenTheServerRefusesATakenName(string name, string password, string message)
	{
		using (Online online = new Online())
		{
			AddAccount(online, "dancer01", "abc123", "老舞者");
			QuickStartOnline();
			PanelManager.instance.ShowPanel("AccountRegPanel");
			EngineHost.RunFrame();
			Type("PanelParent/AccountRegPanel/Account", name);
			Type("PanelParent/AccountRegPanel/Password", password);

			Click("PanelParent/AccountRegPanel/Enter");

			if (message == null)
			{
				Assert.True(RunUntil(() => Guest == name));
				Assert.True(online.Server.World.Find(name).Bound);
				EngineHost.RunFor(0.2f);
				Assert.NotNull(GameObject.Find("PanelParent/CreateRolePanel"));
			}
			else
			{
				Assert.True(RunUntil(() => Text("PanelParent/MessageBoxPanel/content") == LanguageUtil.getText(message), 3f));
				// Only the taken name exists on the server; the client's own checks never create
				// an account.
				Assert.Equal(name == "dancer01", online.Server.World.Find(name) != null);
			}
		}
	}

	[Theory]
	[InlineData("dancer02", "abc-123", "notice_password_character")]
	[InlineData("dancer01", "abc123", "123")]
	[InlineData("dancer02", "abc123", null)]
	public void BindingAGuestChecksTheInputThenTheServerBindsAFreeName(string name, string password, string error)
	{
		using (Online online = new Online())
		{
			AddAccount(online, "dancer01", "abc123", "老舞者");
			QuickStartAs("舞王阿杰");
			Assert.True(RunUntil(() => GameMain.sIsLogin));
			string guest = Guest;
			Click("PanelParent/LobbyPanel/Setting");
			Click("PanelParent/SettingPanel/Binding");
			Type("PanelParent/AccountBindingPanel/Account", name);
			Type("PanelParent/AccountBindingPanel/Password", password);

			Click("PanelParent/AccountBindingPanel/Enter");

			if (error == null)
			{
				Assert.True(RunUntil(() => GameObject.Find("PanelParent/SettingPanel") != null));
				EngineHost.RunFor(0.1f);
				Assert.Equal(LanguageUtil.getText("bundling_account") + name, Text("PanelParent/SettingPanel/Account"));
				Assert.Equal("舞王阿杰", online.Server.World.Find(name).Role.Name);
				// Binding moves the role to the new name and removes the guest's account.
				Assert.Null(online.Server.World.Find(guest));
			}
			else
			{
				// Codes beginning with "notice" are client texts, and a number is a server error
				// code turned into its text.
				string text = error.StartsWith("notice") ? LanguageUtil.getText(error) : ErrorString.GetErrorString(uint.Parse(error));
				Assert.True(RunUntil(() => Text("PanelParent/MessageBoxPanel/content") == text, 3f));
				Assert.NotNull(online.Server.World.Find(guest));
			}
		}
	}

	[Theory]
	[InlineData("9号舞者", "昵称不能以数字开头")]
	[InlineData("老舞者", null)]
	public void TheServerRefusesARoleNameWithItsErrorAndATakenOneIsRetriedUnderAnother(string name, string shown)
	{
		using (Online online = new Online())
		{
			AddAccount(online, "dancer01", "abc123", "老舞者");
			QuickStartAs(name);

			if (shown != null)
			{
				Assert.True(RunUntil(() => Text("PanelParent/MessageBoxPanel/content") == shown, 3f));
				Assert.Null(online.Server.World.Find(Guest).Role);
			}
			else
			{
				Assert.True(RunUntil(() => GameMain.sIsLogin));
				string given = online.Server.World.Find(Guest).Role.Name;
				// A taken name is retried under another one, and the client saves that name as the
				// account's nickname.
				Assert.NotEqual(name, given);
				Assert.Equal(given, dLocalAccountList.getInstance().getDefaultAccount().m_nickName);
			}
		}
	}

	[Fact]
	public void PingsGetPongsShownInThePingLabelAndAStoppedServerIsNoticed()
	{
		using (Online online = new Online())
		{
			QuickStartAs("舞王阿杰");
			Assert.True(RunUntil(() => GameMain.sIsLogin));
			// Setting the time to -1 first means the wait only ends on a fresh pong.
			gStaticVarNew.instance.sDiffServerTime = -1;
			Assert.True(RunUntil(() => gStaticVarNew.instance.sDiffServerTime >= 0));
			Assert.InRange(gStaticVarNew.instance.sDiffServerTime, 0, 1000);   // the round trip in ms
			Assert.Equal(0, GameNetWork.GetPingTimeOutCount());
			// Just over a second gives the lobby's ping label time to show the new value.
			EngineHost.RunFor(1.1f);
			Assert.Equal("PING: " + gStaticVarNew.instance.sDiffServerTime, Text("PanelParent/LobbyPanel/Ping"));

			online.Server.Stop();

			// Stopping the server is noticed as a lost connection, which the lobby shows as
			// offline.
			Assert.True(RunUntil(() => !GameMain.sConnectedToServer));
			EngineHost.RunFor(0.1f);
			Assert.Equal(LanguageUtil.getText("notice_log_in_fail1"), Text("PanelParent/TipsPanel/Label"));
			Assert.Equal("离线", Text("PanelParent/LobbyPanel/Status"));
		}
	}

	[Fact]
	public void QuittingSendsTheLogoutBeforeTheConnectionCloses()
	{
		using (Online online = new Online())
		{
			QuickStartAs("舞王阿杰");
			Assert.True(RunUntil(() => GameMain.sIsLogin));

			// Quitting is simulated by sending OnApplicationQuit to every object; the server's log
			// confirms the logout arrived from this guest.
			EngineHost.SendToAll("OnApplicationQuit");

			Assert.True(RunUntil(() => online.Logged("CMSG_PLAYER_LOGOUT from " + Guest)));
		}
	}

	[Fact]
	public void AClientFrameIsLengthOpcodeAndFieldsAsTheServerReadsThem()
	{
		LorbeVioBuffer body = new LorbeVioBuffer();
		body.setMsgType(CL_GS_Opcodes.CMSG_PREAUTH);
		body.setString("abc");
		body.setString("123456");
		body.setInt8(1);
		LorbeVioBuffer frame = new LorbeVioBuffer();
		// setBuf wraps the body into a frame; the exact bytes are pinned and then read back with
		// the server's Packet.ReadFrom, so client and server are checked against each other.
		frame.setBuf(body);

		// Only the bytes up to the write pointer have been written; the rest is buffer capacity.
		byte[] bytes = frame._buffer[..frame._wr_ptr];
		Assert.Equal(Convert.FromHexString("100005000300616263060031323334353601"), bytes);
		Packet p = Packet.ReadFrom(new MemoryStream(bytes));
		Assert.Equal(Op.CMSG_PREAUTH, p.Op);
		Assert.Equal("abc", p.ReadStr());
		Assert.Equal("123456", p.ReadStr());
		Assert.Equal(1, p.ReadU8());
	}

	[Fact]
	public void TcpConnectionQueuesAFrameOnlyWhenItIsWholeAndSplitsFramesReadTogether()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		TcpConnection connection = new TcpConnection(null, (IPEndPoint)listener.LocalEndpoint, new ClientHelper());
		using (TcpClient server = listener.AcceptTcpClient())
		{
			// Waits up to 200 × 10 ms for the connection to come up.
			for (int i = 0; i < 200 && !connection.IsValid(); i++)
				Thread.Sleep(10);
			// Any blocking read on this socket gives up after five seconds instead of hanging the
			// test.
			connection._socket.ReceiveTimeout = 5000;
			byte[] select = new Packet(Op.SMSG_SELECT_CHAR).U32(7).U8(1).Str("abc").Str("舞者").U8(3).ToFrame();
			byte[] pong = new Packet(Op.MSG_PONG).I64(-2).ToFrame();
			NetworkStream stream = server.GetStream();

			// Only the first five bytes of the frame are sent, so nothing may be queued yet.
			stream.Write(select, 0, 5);
			connection.ProcessReceive2();
			Assert.Empty(connection._recvMsgQueue_);

			stream.Write(select, 5, select.Length - 5);
			stream.Write(pong, 0, pong.Length);
			// The rest of the first frame and the whole second frame may arrive in one read or in
			// several, so it reads up to ten times.
			for (int i = 0; i < 10 && connection._recvMsgQueue_.Count < 2; i++)
				connection.ProcessReceive2();

			Assert.Equal(2, connection._recvMsgQueue_.Count);
			LorbeVioBuffer msg = connection._recvMsgQueue_[0];
			CL_GS_Opcodes op = CL_GS_Opcodes.OPCODE_MAX;
			uint now = 0;
			byte n = 0, level = 0;
			string account = null, name = null;
			// The fields are read in the order they were written at the top of the test.
			msg.getMsgType(ref op);
			msg.getUInt32(ref now);
			msg.getInt8(ref n);
			msg.getString(ref account);
			msg.getString(ref name);
			msg.getInt8(ref level);
			Assert.Equal((CL_GS_Opcodes.SMSG_SELECT_CHAR, 7u, (byte)1, "abc", "舞者", (byte)3), (op, now, n, account, name, level));
			long tick = 0;
			connection._recvMsgQueue_[1].getMsgType(ref op);
			connection._recvMsgQueue_[1].getInt64(ref tick);
			Assert.Equal((CL_GS_Opcodes.MSG_PONG, -2L), (op, tick));
		}
		// The client connection is closed before the listener stops.
		connection.Close();
		listener.Stop();
	}
}
