using System;
using System.Globalization;
using UnityEngine;
using Xunit;
using static Solo;

/// <summary>
/// Songs and the solo dance: the free-play list, a song played in RingStar with presses at
/// chosen times of the song clock, and the rules it rests on (judge windows, score, life, stars, exp).
/// Song01's chart (Resources/Music/song01, 120 BPM, half a second a beat): taps hit at 4 s and 5 s, a
/// hold of two beats at 6 s, a slide of two beats at 8 s, a left arrow at 10 s, a tap at 11 s; the
/// timeline ends the dance at 13.75 s.
/// </summary>
public class DanceTests
{
	const string Notes = "RingStar(Clone)/Notes/";
	const string Info = "PanelParent/MusicInfoPanel_new/";

	[Fact]
	public void Song01FromTheFreePlayListIsGradedNoteByNoteAndItsResultIsSaved()
	{
		EnterLobby();
		Click("PanelParent/LobbyPanel/Practice");
		Assert.Equal("第一首歌", Label("PanelParent/LocalMusicPanel/MusicPanel/LocalMusicItem(Clone)0/Name"));
		Click("PanelParent/LocalMusicPanel/MusicPanel/LocalMusicItem(Clone)0");
		Assert.Equal("---", Label(Info + "HighScore"));
		dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
		int power = account.m_physicalPower;
		Click(Info + "Play");
		Assert.Equal("Stand_alone", Application.loadedLevelName);
		Assert.Equal(power - 5, account.m_physicalPower);   // an easy song's energy (GameDefine 44)

		Press(Notes + "Tap(Clone)/Target", 4.0f + 2 / 30f);       // Perfect (or a Critical)
		EngineHost.RunFrame();
		dgDancerController dancer = dgDancerController.sInstance;
		Assert.True(dancer.m_modelAni.IsPlaying(dancer.SetNoramlAnimation));   // a dance of the timeline's group (Configs/AnimationList)
		Press(Notes + "Tap(Clone)/Target", 5.0f - 5 / 30f);       // Great
		Hold(Notes + "Hold(Clone)/Target", 6.0f + 6 / 30f, 7.0f); // GoodBetter, four ticks
		Hold(Notes + "Slide(Clone)/Target", 8.0f - 10 / 30f, 9.0f); // Good, four ticks
		Swipe(Notes + "ArrowNew(Clone)/Target", 10.0f + 3 / 30f, Vector3.left); // Great
		RunTo(12f);                                                 // the last tap is missed
		Assert.True(dancer.m_modelAni.IsPlaying(GameMain.instance.GetLocalRoleData().sex == 0 ? "_M_S_fail" : "_F_S_fail"));

		dgUIResultController results = dgUIResultController.sInstance;
		Assert.Equal(new[] { 1, 2, 1, 2, 1 }, new[] { results.m_perfectNum, results.m_greatNum, results.m_goodBetterNum, results.m_goodNum, results.m_missNum });
		Assert.Equal(0, dgUIComboController.sInstance.m_combo);
		Assert.Equal(11, dgUIComboController.sInstance.m_max_PCombo);
		// Every hit scores base x combo factor (1 below 50) x result factor x the song's adjust factor.
		float adjust = SimScore.FULL_SCORE / 39f;   // a full play: taps 5+5+5, arrow 10, hold and slide 4+1+1+1 each
		int expected = Points(5, results.m_criticalNum > 0 ? 1.2f : 1f, adjust) + Points(5, 0.6f, adjust)
			+ Points(4, 0.4f, adjust) + 3 * Points(1, 0.4f, adjust) + Points(4, 0.4f, adjust) + 3 * Points(1, 0.4f, adjust)
			+ Points(10, 0.6f, adjust);
		Assert.Equal(expected, dgUIScoreController.sInstance.m_score);

		EngineHost.RunFor(14f);   // the end event, 9 s of end animation, the result panel counting up
		Assert.Equal(expected.ToString(), Label("PanelParent/DanceUI/EndPanel/LocalEnding(Clone)/First/Score"));
		LocalMusicResult saved = SaveLocalMusicResult.getInstance.GetMusicResult(1);
		Assert.Equal((uint)expected, saved.mScore);
		Assert.Equal(new uint[] { 11, 1 }, new[] { saved.mMaxCombo, saved.mMiss });
		Assert.False(saved.mAllCombo);
		Assert.Equal(1u, saved.mPlayTimes);
	}

	[Theory]
	[InlineData(2, "perfect")]
	[InlineData(-2, "perfect")]
	[InlineData(3, "great")]
	[InlineData(-5, "great")]
	[InlineData(6, "goodBetter")]
	[InlineData(-9, "goodBetter")]
	[InlineData(-10, "good")]
	[InlineData(13, "good")]
	public void ATapIsGradedByItsDistanceFromTheBeatInSeconds(int frames, string grade)
	{
		StartSong01();
		Press(Notes + "Tap(Clone)/Target", 4.0f + frames / 30f);

		dgUIResultController r = dgUIResultController.sInstance;
		int[] counts = { r.m_perfectNum, r.m_greatNum, r.m_goodBetterNum, r.m_goodNum - r.m_goodBetterNum, r.m_missNum };
		int[] want = new int[5];
		want[Array.IndexOf(new[] { "perfect", "great", "goodBetter", "good", "miss" }, grade)] = 1;
		Assert.Equal(want, counts);
		Assert.Equal(1, dgUIComboController.sInstance.m_combo);
	}

	[Fact]
	public void APressTooEarlyIsIgnoredAndTheUnhitRingMissesAfterTheGoodWindow()
	{
		StartSong01();
		Press(Notes + "Tap(Clone)/Target", 4.0f - 14 / 30f);
		Assert.Equal(0, dgUIResultController.sInstance.resultCount());

		RunTo(4.0f + 0.4f);
		Assert.Equal(0, dgUIResultController.sInstance.m_missNum);
		RunTo(4.0f + 0.6f);
		Assert.Equal(1, dgUIResultController.sInstance.m_missNum);
	}

	[Theory]
	[InlineData(6.1f, 2, 1)]   // the half-beat grace ends before the next tick, far from the end: a miss
	[InlineData(6.6f, 4, 0)]   // released within a beat of the hold's end: every tick still counts
	public void AHoldTicksEveryHalfBeatWhileHeldAndMissesOnceTheReleaseGraceRunsOut(float release, int ticks, int misses)
	{
		StartSong01();
		Hold(Notes + "Hold(Clone)/Target", 6.0f, release);
		RunTo(7.5f);

		Assert.Equal(ticks, dgUIComboController.sInstance.m_max_PCombo);
		Assert.Equal(2 + misses, dgUIResultController.sInstance.m_missNum);   // the two taps before it were not hit
		Assert.Equal(1, dgUIResultController.sInstance.m_perfectNum);   // only the first tick is counted
	}

	[Fact]
	public void AHoldTouchedAgainWithinTheReleaseGraceKeepsTicking()
	{
		StartSong01();
		Hold(Notes + "Hold(Clone)/Target", 6.0f, 6.05f);
		Hold(Notes + "Hold(Clone)/Target", 6.15f, 7.0f);
		RunTo(7.5f);

		Assert.Equal(4, dgUIComboController.sInstance.m_max_PCombo);
		Assert.Equal(2, dgUIResultController.sInstance.m_missNum);   // only the two taps before it
	}

	[Fact]
	public void AnArrowPointingStraightUpIsHitByASwipeUp()
	{
		StartSong01();
		RunTo(9.8f);
		GameObject arrow = Note(Notes + "ArrowNew(Clone)/Target");
		arrow.GetComponent<rsArrowNewController>().init(arrow.transform.localPosition, Vector3.zero, Vector3.up);
		Swipe(Notes + "ArrowNew(Clone)/Target", 10.0f + 3 / 30f, Vector3.up);

		Assert.Equal(1, dgUIResultController.sInstance.m_greatNum);
	}

	[Fact]
	public void AStagesDecimalsReadTheSameUnderACommaDecimalLocale()
	{
		EnterLobby();
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			mpDataLib.ClearData();
			Assert.Equal(1.5f, mpDataLib.getInstance().m_stageDic[1002].m_weakenPerSecond);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void APushMapStagePassedUnlocksTheNextAndOneWhoseLifeRunsOutFails()
	{
		EnterLobby();
		Click("PanelParent/LobbyPanel/Task");
		Click(Named("mpLevel(Clone)"));   // the first stage; the panels' names hold slashes ("Challenge/ChallengePanel")
		Assert.Equal("得分达到20000", Named("Goal").GetComponent<UILabel>().text);
		Click(Named("Play"));
		Assert.True(dgDefine.IsPushMap);
		PlaySong01Perfectly();
		EngineHost.RunFor(16f);   // the end event, the end animation, the result panel counting up to the record

		mpDataLib.Record first = mpDataLib.getInstance().m_recordDic[1001];
		Assert.True(first.m_passed);
		Assert.Equal(3, first.m_star);                      // the score goal of 90000 reached
		Assert.False(mpDataLib.getInstance().m_recordDic[1002].m_locked);

		// Stage 1002 drains 1.5 life a second: with every note missed the life falls below the floor.
		dgDefine.PushMapStage = mpDataLib.getInstance().m_stageDic[1002];
		GameMain.instance.OnSelecteMusic(1, true);
		EngineHost.RunFor(25f);
		Assert.True(dgUILifeBarController.sInstance.life < dgUILifeBarController.sInstance.PUSH_MAP_MIN_LIFE);
		Assert.Single(GameObject.Find("PanelParent/DanceUI/EndPanel").GetComponentsInChildren<mpFailedEnding>());   // the song's end comes no more
		Assert.False(mpDataLib.getInstance().m_recordDic[1002].m_passed);
	}

	[Fact]
	public void PauseStopsTheSongClockAndResumeRestartsItAfterTheCountdown()
	{
		StartSong01();
		RunTo(3f);
		Click("PanelParent/DanceUI/EndPanel/Pause");
		float paused = uTimer.instance.timer;
		EngineHost.RunFor(2f);
		Assert.Equal(paused, uTimer.instance.timer);

		Click("PanelParent/DanceUI/EndPanel/PauseMenu(Clone)/Resume");   // 3-2-1 on real time from here
		EngineHost.RunFor(1.8f);
		Assert.Equal(paused, uTimer.instance.timer);
		EngineHost.RunFor(0.4f);
		Assert.True(uTimer.instance.timer > paused);
		Assert.Equal(1f, Time.timeScale);
	}

	[Theory]
	[InlineData(GestureResult.kMiss, rsBeatController.Type.kTap, 0, 74f)]        // -(5.5 + 0.5 x difficulty 1)
	[InlineData(GestureResult.kPerfect, rsBeatController.Type.kTap, 10, 80.5f)]  // +1 x combo/20
	[InlineData(GestureResult.kPerfect, rsBeatController.Type.kTap, 40, 81f)]    // capped at 1
	[InlineData(GestureResult.kPerfect, rsBeatController.Type.kHold, 40, 80.9f)] // holds and slides x0.9
	[InlineData(GestureResult.kGreat, rsBeatController.Type.kTap, 30, 80.5f)]    // x(combo-20)/20, capped at 0.5
	[InlineData(GestureResult.kGreat, rsBeatController.Type.kTap, 10, 79.5f)]    // below 20 it takes life
	[InlineData(GestureResult.kGood, rsBeatController.Type.kTap, 100, 80.2f)]    // x(combo-80)/20, capped at 0.2
	[InlineData(GestureResult.kCritical, rsBeatController.Type.kTap, 0, 85f)]
	public void LifeMovesByTheResultTheComboAndTheNoteType(GestureResult result, rsBeatController.Type type, int combo, float life)
	{
		StartSong01();
		dgUIComboController.sInstance.m_combo = combo;
		dgUILifeBarController.sInstance.addLife(result, type);
		Assert.Equal(life, dgUILifeBarController.sInstance.life, 3);
	}

	[Fact]
	public void StarsFollowLifeAndOutsideThePushMapLifeGoesOnBelowItsFloor()
	{
		StartSong01();
		dgUILifeBarController bar = dgUILifeBarController.sInstance;
		Assert.Equal(2, bar.getStar());             // starts at the middle, 80
		for (int i = 0; i < 10; i++)
			bar.addLife(GestureResult.kCritical, rsBeatController.Type.kTap);
		Assert.Equal(130f, bar.life);               // held at the top
		Assert.Equal(3, gStaticFun.GetStarNum());
		for (int i = 0; i < 18; i++)
			bar.addLife(GestureResult.kMiss, rsBeatController.Type.kTap);
		Assert.Equal(22f, bar.life);
		Assert.Equal(0, bar.getStar());
		bar.addLife(GestureResult.kCritical, rsBeatController.Type.kTap);
		bar.addLife(GestureResult.kCritical, rsBeatController.Type.kTap);
		Assert.Equal(32f, bar.life);                // below the push-map floor of 26 the bar went on
		Assert.Equal(1, bar.getStar());
	}

	[Theory]
	[InlineData(10001, 1, 20)]   // above the song's base score: its base exp x the rank ratio
	[InlineData(10000, 1, 0)]
	[InlineData(50000, 11, 0)]   // no exp above level 10
	public void ASoloDanceEarnsTheSongsBaseExpWhenTheScoreBeatsItsBaseScore(int score, int level, int exp)
	{
		StartSong01();
		GameMain.instance.GetLocalRoleData().level = (byte)level;
		Assert.Equal(exp, ExpConfig.GetFinishExp(score));
	}

	[Fact]
	public void ExpClimbsAsManyLevelsAsItCoversAndStopsPastTheTopOfTheTable()
	{
		StartSong01();
		int top = 1;
		while (ExpConfig.GetCurrentLevelMaxExp(top + 1) > 0)
			top++;

		Assert.Equal(new long[] { 1, 50 }, LevelAfter(1, 50));
		Assert.Equal(new long[] { 2, 7 }, LevelAfter(1, ExpConfig.GetCurrentLevelMaxExp(1) + 7));
		long[] past = LevelAfter(top, ExpConfig.GetCurrentLevelMaxExp(top) + 5);
		Assert.Equal(top + 1 > 29 ? new long[] { 30, 0 } : new long[] { top + 1, 5 }, past);
		ExpConfig.bShowDiamond = false;
	}

	// MusicProxy fetches a song's missing files from the gate (song03's, in stubs/GameServer/Music); its callbacks
	// may be left out.
	[Fact]
	public void ASongsFilesComeDownFromTheGateEvenWithNoCallbacks()
	{
		using (ServerTests.Online online = new ServerTests.Online())
		{
			Host.BootFresh(offline: false);
			MusicProxy.Instance.StartDownloadMusicAsset(3);
			Assert.True(Host.RunUntil(() => MusicProxy.Instance.GetMusicById(3).IsExistMusicFile));
		}
	}

	[Fact]
	public void ASongNotBoughtOpensTheBuyPanelWhichOfflineOnlySaysSo()
	{
		EnterLobby();
		Click("PanelParent/LobbyPanel/Practice");
		Click("PanelParent/LocalMusicPanel/NORMAL");
		string item = "PanelParent/LocalMusicPanel/MusicPanel/LocalMusicItem(Clone)0/";
		Assert.Equal("第二首歌", Label(item + "Name"));
		Assert.NotNull(GameObject.Find(item + "New"));   // not bought

		Click(item.TrimEnd('/'));
		Assert.Equal("100", Label("PanelParent/BuyMusicPanel/Price"));
		Click("PanelParent/BuyMusicPanel/Ok");
		Assert.Null(GameObject.Find("PanelParent/BuyMusicPanel"));
		Assert.False(PurchaseMusicLib.getInstance.IsPurchasedMuisc(2));
	}

	[Fact]
	public void ASongsPriceStaysPaidInTheCoinsASoloDancesEndSends()
	{
		using (ServerTests.Online online = new ServerTests.Online("start_bgold=1000"))
		{
			GameServer.Role role = Host.QuickStartAs(online, "舞王阿杰");
			Click("PanelParent/LobbyPanel/Practice");
			Click("PanelParent/LocalMusicPanel/NORMAL");
			Click("PanelParent/LocalMusicPanel/MusicPanel/LocalMusicItem(Clone)0");
			Click("PanelParent/BuyMusicPanel/Ok");
			Assert.True(Host.RunUntil(() => PurchaseMusicLib.getInstance.IsPurchasedMuisc(2)));

			ProNetWorkMsg.ReqFinishSingleDance();   // as a solo dance's end does (dgGameEffect.EndDance)
			Assert.True(Host.RunUntil(() => online.Logged("finished a dance")));
			Assert.Equal(1000 - 100, role.BGold);   // song 2's price, in coins
		}
	}

	// ---- helpers ----

	// The first active object of that name under the UI root.
	static GameObject Named(string name)
	{
		foreach (Transform t in GameObject.Find("PanelParent").GetComponentsInChildren<Transform>())
		{
			if (t.name == name)
				return t.gameObject;
		}
		Assert.Fail("no " + name);
		return null;
	}

	static string Label(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no " + path);
		return go.GetComponent<UILabel>().text;
	}

	static GameObject Note(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no " + path);
		return go;
	}

	static void Press(string path, float at)
	{
		RunTo(at);
		Note(path).SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}

	// A finger on the note from one song time to another: the UI camera's raycasts meet its collider.
	static void Hold(string path, float from, float to)
	{
		RunTo(from);
		GameObject note = Note(path);
		Collider collider = note.GetComponent<Collider>();
		EngineHost.RaycastHook = ray => collider != null && collider.enabled ? new RaycastHit(collider, Vector3.zero, 1f) : (RaycastHit?)null;
		Input.SetMouse(Vector3.zero, true);
		note.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		RunTo(to);
		if (note != null)
			note.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Input.SetMouse(Vector3.zero, false);
		EngineHost.RaycastHook = null;
	}

	// The finger goes down on the arrow a frame before `at` and has moved 40 pixels at `at`, when the
	// swipe is judged.
	static void Swipe(string path, float at, Vector3 direction)
	{
		RunTo(at - 2 / 30f);
		Collider collider = Note(path).GetComponent<Collider>();
		EngineHost.RaycastHook = ray => new RaycastHit(collider, Vector3.zero, 1f);
		Input.SetMouse(Vector3.zero, true);
		EngineHost.RunFrame();
		Input.SetMouse(direction * 40f, true);
		EngineHost.RunFrame();
		Input.SetMouse(direction * 40f, false);
		EngineHost.RaycastHook = null;
	}

	static void PlaySong01Perfectly()
	{
		Press(Notes + "Tap(Clone)/Target", 4f);
		Press(Notes + "Tap(Clone)/Target", 5f);
		Hold(Notes + "Hold(Clone)/Target", 6f, 6.9f);
		Hold(Notes + "Slide(Clone)/Target", 8f, 8.9f);
		Swipe(Notes + "ArrowNew(Clone)/Target", 10f, Vector3.left);
		Press(Notes + "Tap(Clone)/Target", 11f);
	}

	static int Points(int basePoints, float resultFactor, float adjust)
	{
		return (int)Mathf.Round(basePoints * resultFactor * adjust);
	}

	static long[] LevelAfter(int level, long exp)
	{
		dgDefine.IdanceModel = IsDanceModel.Local_Dance;
		dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
		GameMain.instance.GetLocalRoleData().level = (byte)level;
		GameMain.instance.GetLocalRoleData().exp = exp;
		account.m_level = level;
		account.m_exp = exp;
		ExpConfig.UpdatePlayerInfo();
		return new long[] { account.m_level, account.m_exp };
	}
}
