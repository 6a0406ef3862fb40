using System;
using System.Linq;
using System.Threading;
using GameServer;
using mobileClientSim;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>
/// The multiplayer dance against the stand-in server: the master's start, the live hits and scores,
/// the finish and its result panel, the romantic and dating modes, the social moves; and the rules they rest on.
/// The game is one player; the other dancer is a plain client of the game server.
/// </summary>
public class MultiDanceTests
{
	const string Room = "PanelParent/WaitingRoomUI/";
	const string Notes = "RingStar(Clone)/Notes/";
	const string RankRow = "PanelParent/DanceUI/GamePanel/Normal/Rank/ScoreRankItem(Clone)/";

	// Host's RunUntil with 2 ms of real time between the frames (not its 5).
	static bool RunUntil(Func<bool> done, float seconds = 10f)
	{
		return Host.RunUntil(done, seconds, pause: 2);
	}

	static void RunTo(float songTime)
	{
		while (uTimer.instance.timer < songTime - 0.001f)
		{
			EngineHost.RunFrame();
			Thread.Sleep(1);
		}
	}

	// A new guest with this role, logged in in the lobby, with RunUntil's 2 ms.
	static void QuickStartAs(string name, bool male = false)
	{
		NewGuestOnline(name, male, pause: 2);
	}

	// The peer makes a room of the mode with the song; the game joins it from the rooms' list and waits in it.
	static void JoinPeersRoom(Peer master, byte mode, uint song = 1)
	{
		master.Send(new Packet(Op.CMSG_CREATE_ROOM).Str("房间").U8(mode).U32(song));
		master.Next(Op.SMSG_ROOM_LEFT_TIME);
		Click("PanelParent/LobbyPanel/GameLobby");
		const string Row = "PanelParent/RoomListPanel/Rooms/UIRoomItem(Clone)";
		Assert.True(RunUntil(() => GameObject.Find(Row) != null));
		Click(Row);
		Click(Row + "/Join");
		Assert.True(RunUntil(() => Text(Room + "Header/Count") == "2/6"));
		master.Next(Op.SMSG_ROOM_READY);
		EngineHost.RunFor(0.5f);
	}

	// The master starts: the room locks, and a second later both dancers are on the stage.
	static void StartDance(Peer master)
	{
		master.Send(new Packet(Op.CMSG_ROOM_START));
		Assert.True(RunUntil(() => Application.loadedLevelName == "DanceGame"));
		EngineHost.RunFor(0.1f);
	}

	[Fact]
	public void TheMastersStartTakesBothToTheStageAndTheirHitsAndScoresPassBetweenThem()
	{
		using (ServerTests.Online online = new ServerTests.Online())
		using (Peer master = new Peer(online.Server, "dancer01", "老舞者", 0, readTimeout: 10000))
		{
			QuickStartAs("舞王阿杰");
			JoinPeersRoom(master, 1);

			StartDance(master);
			Packet start = master.Next(Op.SMSG_AUTO_START_DANCE);
			Assert.Equal((1, 1, 1), (start.ReadI32(), start.ReadU8(), start.ReadI32()));    // song, hot dance, stage
			uint me = GameMain.instance.m_localCharGUID;
			Assert.Equal(new Vector3(-1.5f, 0f, -1f), gsStanceMananger.sInstance.GetPlayer(me).transform.position);
			Assert.Equal(Vector3.zero, gsStanceMananger.sInstance.GetPlayer(master.Guid).transform.position);   // the master leads

			RunTo(4f);
			GameObject.Find(Notes + "Tap(Clone)/Target").SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			Packet hit = master.Next(Op.SMSG_RHYTHM_HIT);
			Assert.Equal((int)me, hit.ReadI32());
			Packet score = master.Next(Op.SMSG_MY_SCORE);
			Assert.Equal((int)me, score.ReadI32());
			int mine = score.ReadI32();
			Assert.Equal(dgUIScoreController.sInstance.m_score, mine);

			master.Send(new Packet(Op.CMSG_RHYTHM_HIT).U8((byte)GestureResult.kPerfect).I32(mine + 500).I32(40).U8(1));
			Assert.True(RunUntil(() => Text(RankRow + "Name") == "老舞者"));
			Assert.Equal((mine + 500).ToString(), Text(RankRow + "Score"));
			Assert.True(gsStanceMananger.sInstance.GetPlayer(master.Guid).GetComponent<dgDancerController>().IsStart());

			RunTo(13.75f);              // the end event (the song clock stops), then 9 s of end animations and the rows
			EngineHost.RunFor(11f);
			const string Ending = "PanelParent/DanceUI/EndPanel/MultiplayerEnding(Clone)/";
			Assert.Equal(new[] { "老舞者", "舞王阿杰" }, new[] { Text(Ending + "Rows/0/Small/Name"), Text(Ending + "Rows/1/Small/Name") });
			Assert.Equal("rank2", GameObject.Find(Ending + "Rows/1/Rank").GetComponent<UISlicedSprite>().spriteName);
			// A score above the song's base score earns its base exp and coins (20 and 30) times the rank's ratio.
			Assert.Equal(new[] { "16", "24" }, new[] { Text(Ending + "Rows/1/Small/Exp"), Text(Ending + "Rows/1/Small/Gold") });

			Click(Ending + "OK");
			Assert.True(RunUntil(() => Application.loadedLevelName == "WaitingRoom"));
			master.Send(new Packet(Op.CMSG_FINISH_A_DANCE_MULTI).I64(20).I64(30));
			master.Next(Op.SMSG_ROOM_LEFT_TIME);      // every dancer finished: the room counts down again
			lock (online.Server.World)
			{
				Assert.False(online.Server.World.Rooms[0].Dancing);
				Assert.Equal(16, online.Server.World.FindRole(me).Exp);
			}
			Assert.True(RunUntil(() => Text(Room + "Header/Count") == "2/6" && GameObject.Find(Room + "Members/List").transform.childCount == 2));
		}
	}

	// Song 2's timeline (Resources/Music/song02, 128 BPM, 1.875 s a section) is a romantic one: the
	// couple's prompts in section 4 (5.39 s), boy time at 9.14 s, girl time at 11.02 s, show time over at
	// 12.89 s, the end at 18.52 s.
	[Fact]
	public void ARomanticCoupleSeesThePartnersPressesAndScoresAndShowTimeMovesThem()
	{
		using (ServerTests.Online online = new ServerTests.Online("start_music=2"))
		using (Peer master = new Peer(online.Server, "dancer01", "小美", 1, readTimeout: 10000))
		{
			QuickStartAs("舞王阿杰", male: true);
			JoinPeersRoom(master, 2, 2);
			StartDance(master);
			uint me = GameMain.instance.m_localCharGUID;
			Assert.Equal(master.Guid, gsStanceMananger.sInstance.GetPartnerGUIDByGUID(me));
			Assert.Equal(new Vector3(-3.6f, 0f, 0f), gsStanceMananger.sInstance.GetPlayer(me).transform.position);   // team 1's male

			RunTo(3.75f);                // song 2's first tap
			GameObject.Find(Notes + "Tap(Clone)/Target").SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			master.Send(new Packet(Op.CMSG_RHYTHM_HIT).U8((byte)GestureResult.kPerfect).I32(20000).I32(571).U8(1));
			RunTo(6f);                   // section 4's prompts: his left and up, her down and right
			vpSectionController partner = vpGestureManager.sInstance.GetComponentsInChildren<vpSectionController>().First(c => c.m_isPartnerSection);
			master.Send(new Packet(Op.CMSG_RHYTHM_HIT).U8(2).I32(0).I32(0).U8(0));     // her press: down
			Assert.True(RunUntil(() => partner.m_gesRomanticIndex == 1));
			Assert.Equal(20000, gStaticVarNew.instance.sPlayerInfoList.Cast<PlayerInfo>().First(i => i.m_guid == master.Guid).m_score);   // a press is no score
			int pair = Mathf.CeilToInt(Mathf.Sqrt(dgUIScoreController.sInstance.m_teamWholeScore * 571));
			Assert.True(pair > 0);
			Assert.Equal(pair.ToString(), Text("PanelParent/DanceUI/GamePanel/Romantic/RomanticScroeTeam1(Clone)/TeamScore"));

			RunTo(10.5f);                // boy time: he steps forward to show, she looks on from behind
			Assert.Equal(new Vector3(-3f, 0f, 2f), gsStanceMananger.sInstance.GetPlayer(me).transform.position);
			Assert.Equal(new Vector3(-3f, 0f, -2f), gsStanceMananger.sInstance.GetPlayer(master.Guid).transform.position);

			RunTo(18.52f);               // the end event
			EngineHost.RunFor(11f);
			const string Team1 = "PanelParent/DanceUI/EndPanel/MultiplayerEnding(Clone)/Romantic/Team1/";
			Assert.Equal(new[] { "舞王阿杰", "小美", pair.ToString() }, new[] { Text(Team1 + "SelfName"), Text(Team1 + "PartnerName"), Text(Team1 + "TeamScore") });
			Assert.Null(GameObject.Find("PanelParent/DanceUI/EndPanel/MultiplayerEnding(Clone)/Romantic/Team2"));
		}
	}

	// A tap on a 3D object, as the player's: the rays of the scene's 3D cameras hit its collider while the mouse
	// goes down (the UI camera's hit nothing).
	static void Tap(GameObject go)
	{
		Collider collider = go.GetComponent<Collider>();
		EngineHost.RaycastHook = delegate (Ray ray)
		{
			foreach (GameObject root in EngineHost.Roots())
			foreach (Camera camera in root.GetComponentsInChildren<Camera>())
			{
				Ray own = camera.ScreenPointToRay(Vector3.zero);
				if (camera.GetComponent<UICamera>() == null && own.origin == ray.origin && own.direction == ray.direction)
					return new RaycastHit(collider, go.transform.position, 1f);
			}
			return null;
		};
		Input.SetMouse(Vector3.zero, true);
		EngineHost.RunFrame();
		Input.SetMouse(Vector3.zero, false);
		EngineHost.RunFrame();
		EngineHost.RaycastHook = null;
	}

	// Song 2's dating-mode timeline (Resources/Configs/song02, 1.875 s a section): the pick at 5.39 s, its end
	// at 12.89 s, the first dancer's show at 14.77 s, his partner show at 16.64 s, back at 18.52 s, the
	// celebration at 20.39 s.
	[Fact]
	public void InTheDatingModeTheChoicesAreSentDrawnAfterTheCountdownAndTheDancersMove()
	{
		using (ServerTests.Online online = new ServerTests.Online("start_music=2"))
		using (Peer master = new Peer(online.Server, "dancer01", "小美", 1, readTimeout: 10000))
		{
			QuickStartAs("舞王阿杰", male: true);
			JoinPeersRoom(master, 3, 2);
			StartDance(master);
			uint me = GameMain.instance.m_localCharGUID;

			RunTo(5.6f);
			Assert.Equal("6", Text("PanelParent/AppointmentChoosePartner/Timer"));
			GameObject box = GameObject.Find("box" + master.Guid);     // over each dancer of the other sex
			Tap(box);
			Assert.Equal("小美", Text("PanelParent/AppointChoosePanel/Name"));
			Click("PanelParent/AppointChoosePanel/Cancel");      // back to picking
			Tap(box);
			Click("PanelParent/AppointChoosePanel/OK");
			Packet chosen = master.Next(Op.SMSG_I_CHOOSE_U_DATE_MODE);
			Assert.Equal(new[] { me, master.Guid }, new[] { chosen.ReadU32(), chosen.ReadU32() });
			master.Send(new Packet(Op.CMSG_I_CHOOSE_U_DATE_MODE).U32(me));

			RunTo(12f);                  // the countdown is over: both choices drawn, as one double arrow
			Assert.Null(GameObject.Find("PanelParent/AppointmentChoosePartner"));
			Assert.Equal("double_arraow", GameObject.Find("arrow").GetComponentInChildren<UISlicedSprite>().spriteName);

			uint first = ((PlayerInfo)gStaticVarNew.instance.sPlayerInfoList[0]).m_guid;
			uint other = first == me ? master.Guid : me;
			RunTo(13f);                  // the pick's end: the stage of one couple
			Assert.NotNull(GameObject.Find("teamStance_1(Clone)"));
			RunTo(16f);
			Assert.Equal(Point(100), Dancer(first).transform.position);
			RunTo(18f);
			Assert.Equal(Point(gsStanceMananger.sInstance.GetPlayerByGUID(other).appointPartnerShowPoint), Dancer(first).transform.position);
			RunTo(21.5f);
			Assert.Equal(Point(gsStanceMananger.sInstance.GetPlayerByGUID(me).appointSinglePoint), Dancer(me).transform.position);
		}
	}

	static Vector3 Point(int index)
	{
		return gsStanceMananger.sInstance.GetPointPositionByIndex(index);
	}

	// Socialanim (Resources/Language/cn/socialanim.txt): move 1 a greeting alone within 5 m, move 2 a hug
	// together within 3 m.
	[Fact]
	public void InTheWaitingRoomATappedDancerIsHuggedWhenNearAndBothPlayTheMoveTheServerSends()
	{
		using (ServerTests.Online online = new ServerTests.Online())
		using (Peer master = new Peer(online.Server, "dancer01", "小美", 1, readTimeout: 10000))
		using (Peer he = new Peer(online.Server, "dancer02", "阿强", 0, readTimeout: 10000))
		using (Peer she = new Peer(online.Server, "dancer03", "阿丽", 1, readTimeout: 10000))
		{
			QuickStartAs("舞王阿杰", male: true);
			JoinPeersRoom(master, 1);
			he.Send(new Packet(Op.CMSG_JOIN_ROOM).I32(1001));
			she.Send(new Packet(Op.CMSG_JOIN_ROOM).I32(1001));
			Assert.True(RunUntil(() => Text(Room + "Header/Count") == "4/6"));
			uint me = GameMain.instance.m_localCharGUID;
			GameObject her = Dancer(master.Guid);
			PlayerController mine = Dancer(me).GetComponent<PlayerController>(), hers = her.GetComponent<PlayerController>();

			Tap(her);
			her.transform.localPosition = Dancer(me).transform.localPosition + new Vector3(3f, 0f, 0f);
			Click("PanelParent/SocialAnimPanel/2");
			Assert.True(Tip("距离太远了，走近一点吧"));
			her.transform.localPosition = Dancer(me).transform.localPosition + new Vector3(2.9f, 0f, 0f);
			Vector3 mineAt = Dancer(me).transform.localPosition, hersAt = her.transform.localPosition;
			Click("PanelParent/SocialAnimPanel/2");
			Packet hug = master.Next(Op.SMSG_SOCIAL_ANIMATION);
			Assert.Equal(new[] { me, master.Guid, 2u, 2u }, new[] { hug.ReadU32(), hug.ReadU32(), (uint)hug.ReadI32(), hug.ReadU8() });
			Assert.True(RunUntil(() => mine.m_PlayerState == PlayerController.PLAYERSTATE.Multi_SOCIALANIM));
			Assert.Equal(PlayerController.PLAYERSTATE.Multi_SOCIALANIM, hers.m_PlayerState);
			Assert.Equal(her.transform.localPosition, Dancer(me).transform.localPosition);    // together at the middle
			Assert.True(Tip("舞王阿杰拥抱了小美"));

			he.Send(new Packet(Op.CMSG_SOCIAL_ANIMATION).U32(she.Guid).I32(2).U8(2));     // a second pair hugs
			Assert.True(RunUntil(() => Dancer(he.Guid).GetComponent<PlayerController>().m_PlayerState == PlayerController.PLAYERSTATE.Multi_SOCIALANIM));

			EngineHost.RunFor(1.5f);         // the one-second clip is over: each pair back where it stood
			Assert.Equal(PlayerController.PLAYERSTATE.IDLE, mine.m_PlayerState);
			Assert.Equal((mineAt, hersAt), (Dancer(me).transform.localPosition, her.transform.localPosition));
			master.Send(new Packet(Op.CMSG_SOCIAL_ANIMATION).U32(me).I32(1).U8(1));
			Assert.True(RunUntil(() => hers.m_PlayerState == PlayerController.PLAYERSTATE.Single_SOCIALANIM));
			Assert.True(Tip("小美向舞王阿杰打招呼"));
		}
	}

	// A bottom tip with that text is shown.
	static bool Tip(string text)
	{
		return RunUntil(() => GameObject.Find("PanelParent").GetComponentsInChildren<tipsPanelController>().Any(t => t.m_text == text), 2f);
	}

	static GameObject Dancer(uint guid)
	{
		return GameObject.Find("Game/Dancers").GetComponentsInChildren<CharacterData>().First(c => c.RoleData.char_guid == guid).gameObject;
	}

	// The end of a network dance (gStaticFun.requestGameEnd) sorts the players by score and ranks each one
	// more than the players who scored higher, so equal scores share a rank.
	[Theory]
	[InlineData(new[] { 300, 500, 100 }, new[] { 2, 1, 3 })]
	[InlineData(new[] { 500, 100, 500 }, new[] { 1, 3, 1 })]
	public void AtTheEndThePlayersAreRankedByScore(int[] scores, int[] ranks)
	{
		EngineHost.Reset();
		gStaticFun.clearPlayer();
		for (int i = 0; i < scores.Length; i++)
			gStaticFun.addNewPlayer((uint)i + 1, "p" + (i + 1), scores[i], 1, 1, 0);

		gStaticFun.requestGameEnd();

		PlayerInfo[] list = gStaticVarNew.instance.sPlayerInfoList.Cast<PlayerInfo>().ToArray();
		Assert.Equal(scores.OrderByDescending(x => x), list.Select(p => p.m_score));
		Assert.Equal(ranks, list.OrderBy(p => p.m_guid).Select(p => p.m_selfRank));
	}

	// A romantic team's score is the geometric mean of its couple's team scores, rounded up; the panel of
	// team 2 shows team 2's couple though the rank rows have sorted the players by score.
	[Theory]
	[InlineData(40, 90, 60)]
	[InlineData(3, 5, 4)]
	[InlineData(0, 100, 0)]
	public void ARomanticTeamScoresTheRoundedUpGeometricMeanOfItsCouple(int his, int hers, int team)
	{
		Host.Boot(offline: true);
		gStaticFun.clearPlayer();
		gStaticFun.CreateGameTeamFromServer(0, 1, 2, 1, 3, 4);
		int[] scores = { 100, 0, 200, 100 }, teamScores = { 10, 10, his, hers };
		for (int i = 0; i < 4; i++)
		{
			gStaticFun.addNewPlayer((uint)i + 1, "p" + (i + 1), 0, 1, 1, i % 2);
			gStaticFun.receiveScore(i + 1, scores[i], teamScores[i]);
		}
		gStaticVarNew.instance.sPlayerInfoList.Sort(new ScoreComparer());     // p3, p1, p4, p2 (as the rank rows)

		GameObject panel = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Prefab_UIs/RomanticScroeTeam2"));
		panel.GetComponent<RomanticScroe>().updateTeamScroe();

		UILabel[] labels = panel.GetComponentsInChildren<UILabel>();
		Assert.Equal(new[] { "p3", "200", "p4", "100", team.ToString() }, labels.Select(l => l.text));
		Assert.Equal(team, gStaticVarNew.instance.sTeamInfoList[1].m_teamScore);
		gStaticFun.clearPlayer();
	}
}
