/*
 * Drives the client's tasks, stamina, store and lobby helpers through the UI and the engine clock.
 * Online tests get a role from QuickStartAs against ServerTests.Online and check the server's
 * records through Saved, which locks World; offline tests start from EnterLobby. tDataLib is a
 * singleton whose ClearData makes the next getInstance reload saved files, which several tests use
 * to show that state survives a restart. Tests that change EngineHost.FrameStep, ResourcesPath, an
 * environment variable or the native purchase answer restore it in a finally block, as these are
 * shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Native;
using UnityEngine;
using Xunit;
using static Host;

/// <summary>
/// Tasks, stamina, the in-app store and the lobby's small jobs: today's tasks, progress from a
/// dance's end, rewards from the server; stamina regained, spent and bought; the store's products and its
/// unpaid purchases; GPS, the connection icon, the loading, waiting and tip panels.
/// </summary>
public class TaskTests
{
	/// <summary>
	/// Path, under the challenge panel, of the table whose children are the task rows read through
	/// Row.
	/// </summary>
	const string TaskList = "Task/List/Table";

	[Fact]
	public void ADanceEndCompletesTasksOnTheServerUnlocksTheNextAndTheRewardIsClaimedFromTheExpandedRow()
	{
		using (ServerTests.Online online = new ServerTests.Online())
		{
			GameServer.Role role = QuickStartAs(online, "舞王阿杰");
			// For a new role the lobby's reward badge starts hidden.
			Assert.False(glButtonsEvents.sInstance.m_newSprite.enabled);

			// Task 201's first target counts practice finishes and one is enough; completing it
			// also unlocks 202 on the server.
			tDataLib.getInstance().finishTask(tDataLib.TargetType.kPlayPratice, 0);   // as a practice dance's end does

			// Both changes must reach the server's saved records: 201's first target shows 1 done
			// and 202 is no longer locked.
			Assert.True(RunUntil(() => Saved(online, role, 201, t => t.Target1Done == 1) && Saved(online, role, 202, t => t.Locked == 0)));
			Assert.True(glButtonsEvents.sInstance.m_newSprite.enabled);   // the lobby's badge: a reward is waiting
			Click("PanelParent/LobbyPanel/Task");
			Transform rows = Panel("Challenge/ChallengePanel").FindChild(TaskList);
			tTaskItemController first = rows.GetChild(0).GetComponent<tTaskItemController>();
			// Row order is the completed 201, then 101, then the newly unlocked 202, which has no
			// progress yet, so its reward button is disabled.
			Assert.Equal(new[] { 201, 101, 202 }, new[] { first.m_task.m_id, Row(rows, 1).m_task.m_id, Row(rows, 2).m_task.m_id });   // done ones first
			Assert.Equal("条件：练习一次(1/1)", first.m_progressLabel.text);
			Assert.False(Row(rows, 2).m_rewardButton.isEnabled);

			// The reward button is in the row's collapsible part, so the row is expanded through
			// its tween before the button is clicked.
			Click(first.m_buttonTween.gameObject);
			Assert.True(first.m_buttonTween.tweenTarget.activeSelf);   // expanded
			Assert.Equal("btn_arrow_up", first.m_arrowSprite.spriteName);
			long coins = role.BGold;
			Click(first.m_rewardButton.gameObject);

			// Claiming is a server round trip; the result popup appears when the answer arrives.
			Assert.True(RunUntil(() => tMainController.sInstance.m_rewardResultGO.activeSelf));
			Assert.Equal(coins + 20, role.BGold);                       // the task's 20 coins (settings' task_rewards)
			Assert.True(tDataLib.getInstance().m_taskRecordDic[201].m_isReward);
			// 2.1 seconds lets the result popup close on its timer, after which the rebuilt list
			// no longer holds 201.
			EngineHost.RunFor(2.1f);
			Assert.False(tMainController.sInstance.m_rewardResultGO.activeSelf);
			Assert.Equal(101, Row(rows, 0).m_task.m_id);                // the claimed task has left the list
		}
	}

	[Theory]
	[InlineData("single_play_daily_max=1000", 0)]
	[InlineData("single_play_daily_max=100", 1)]    // the day's single-play coins are over the limit
	public void TodaysPracticeCoinsAreClaimedOnceMoreUpToTheServersDailyLimit(string limit, int error)
	{
		// The settings string sets the server's daily single-play coin cap: 1000 allows the 120
		// claimed here, 100 does not.
		using (ServerTests.Online online = new ServerTests.Online(limit))
		{
			GameServer.Role role = QuickStartAs(online, "舞王阿杰");
			foreach (uint song in new uint[] { 1, 2 })   // two practice dances' ends
				tDataLib.getInstance().finishSinglePlay(new tDataLib.SinglePlayRecord.MusicRecord { m_id = song, m_difficulty = 1, m_startTime = uUtils.DateToTicker(DateTime.UtcNow), m_money = 60 });
			Click("PanelParent/LobbyPanel/Task");
			tTaskItemController row = Row(Panel("Challenge/ChallengePanel").FindChild(TaskList), 0);
			Assert.Equal("今天练习获得120金币", row.m_titleLabel.text);
			Assert.Equal("今天练习了2首歌，共获得120金币", row.m_descriptLabel.text);
			long coins = role.BGold;

			Click(row.m_buttonTween.gameObject);
			Click(row.m_rewardButton.gameObject);

			if (error == 0)
			{
				Assert.True(RunUntil(() => tMainController.sInstance.m_rewardResultGO.activeSelf));
				Assert.Equal(coins + 120, role.BGold);
				// The claimed amount is recorded as gained, so it is not offered again.
				Assert.Equal(120, tDataLib.getInstance().m_singlePlayRecord.m_gainedMoney);
			}
			else
			{
				Assert.True(RunUntil(() => Text("PanelParent/TipsPanel/Label") == LanguageUtil.getText("notice_receive_outnumber")));
				Assert.Equal(coins, role.BGold);
			}
			// Whether the claim succeeded or was refused, the pending song list is emptied.
			Assert.Equal(0, tDataLib.getInstance().m_singlePlayRecord.getPlayedCount());   // not sent again
		}
	}

	[Fact]
	public void JoiningTheShareEventPostsTheFeedAndItsSuccessCompletesTheTask()
	{
		EnterLobby();
		Click("PanelParent/LobbyPanel/Task");
		Transform rows = Panel("Challenge/ChallengePanel").FindChild(TaskList);
		// The share event is the last row, id 1, and its button shows the join sprite rather than
		// a reward label.
		tTaskItemController share = Row(rows, rows.childCount - 1);
		Assert.Equal(1, share.m_task.m_id);
		Assert.Equal("label_join", share.m_rewardTitleSprite.spriteName);

		Click(share.m_buttonTween.gameObject);
		Click(share.m_rewardButton.gameObject);   // OnClickParticipate: the feed, then the plug-in's answer

		// Checked right after the click with no polling: the feed post and the plug-in's success
		// answer both complete within it.
		Assert.True(tDataLib.getInstance().m_taskRecordDic[1].isDone());
		share = Row(rows, rows.childCount - 1);      // the list was rebuilt: a reward is waiting
		// The rebuilt row's button now sends OnClickReward instead of the join handler.
		Assert.Equal("OnClickReward", share.m_rewardButton.GetComponent<UIButtonMessage>().functionName);
		Assert.True(share.m_rewardButton.isEnabled);
	}

	/// <summary>
	/// Start and end are compared in UTC; an empty bound is open, both the date;time form and five
	/// ';'-separated numbers are parsed, and a value in any other shape leaves that side open.
	/// </summary>
	[Theory]
	[InlineData("", "", true)]
	[InlineData("2020-01-01;00:00", "2099-12-31;23:59", true)]    // the documented form
	[InlineData("2099-01-01;00:00", "", false)]                   // not begun
	[InlineData("", "2020-02-10;23:59", false)]                   // over
	[InlineData("2099;1;1;0;0", "", false)]                       // five ';'-separated numbers too
	[InlineData("soon", "later", true)]                           // another shape leaves the window open
	public void ATaskIsListedOnlyInsideItsUtcWindow(string start, string end, bool listed)
	{
		EnterLobby();
		tDataLib lib = tDataLib.getInstance();
		tDataLib.Task daily = lib.getTaskByID(101);
		daily.m_startTime = start;
		daily.m_endTime = end;

		Assert.Equal(listed, lib.getTodayTaskList().Contains(daily));
		// Task 2 from the table has an end already past, so it is never in today's list, whatever
		// 101's bounds are.
		Assert.DoesNotContain(lib.getTaskByID(2), lib.getTodayTaskList());   // the table's event of 2020
	}

	[Fact]
	public void ABadRowOfTheTaskTableIsSkippedAndTheRowsAfterItLoad()
	{
		EnterLobby();
		// A per-run temporary folder that holds a copy of the task table with one malformed row
		// added.
		string resources = Path.Combine(Path.GetTempPath(), "game-tests-tasks-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(resources, "Language", "cn"));
		string[] table = File.ReadAllLines(Path.Combine(EngineHost.ResourcesPath, "Language", "cn", "Task.txt"));
		List<string> lines = new List<string>(table);
		// Index 2 puts the bad row after the header and the first data row, so rows both before
		// and after it are checked; its third field is not numeric.
		lines.Insert(2, "7,坏行,二");
		File.WriteAllLines(Path.Combine(resources, "Language", "cn", "Task.txt"), lines);
		string was = EngineHost.ResourcesPath;
		EngineHost.ResourcesPath = resources;
		try
		{
			// ClearData makes the next getInstance parse Task.txt again, now from the swapped
			// resources path.
			tDataLib.ClearData();
			tDataLib lib = tDataLib.getInstance();

			Assert.Null(lib.getTaskByID(7));
			// Every data row of the real table, all but the header, still loads; the first
			// comma-separated field is its id.
			foreach (string row in table[1..])
				Assert.NotNull(lib.getTaskByID(int.Parse(row.Split(',')[0])));
		}
		finally
		{
			EngineHost.ResourcesPath = was;
			Directory.Delete(resources, true);
			// Cleared again after restoring the path, so the next test reloads the real table.
			tDataLib.ClearData();
		}
	}

	/// <summary>
	/// A counting goal completes after enough events of its type, e.g. task 102 needs three
	/// practices, so two leave it open; a matching goal needs the event's value to equal its own,
	/// so value 2 does not finish 204 but 1 does.
	/// </summary>
	[Theory]
	[InlineData(102, tDataLib.TargetType.kPlayPratice, 0, 2, false)]   // counts: 2 of 3
	[InlineData(102, tDataLib.TargetType.kPlayPratice, 0, 3, true)]
	[InlineData(204, tDataLib.TargetType.kMaster, 2, 1, false)]        // matches: another song
	[InlineData(204, tDataLib.TargetType.kMaster, 1, 1, true)]
	[InlineData(203, tDataLib.TargetType.kAllCombo, 0, 1, true)]
	public void AGoalCountsItsEventsOrWantsTheMatchingValue(int task, tDataLib.TargetType type, int value, int times, bool done)
	{
		EnterLobby();
		for (int i = 0; i < times; i++)
			tDataLib.getInstance().finishTask(type, value);

		Assert.Equal(done, tDataLib.getInstance().m_taskRecordDic[task].isDone());
		tDataLib.ClearData();   // the next run reads what was saved
		Assert.Equal(done, tDataLib.getInstance().m_taskRecordDic[task].isDone());
	}

	[Fact]
	public void YesterdaysPracticeIsNotLoadedAsTodays()
	{
		EnterLobby();
		tDataLib tasks = tDataLib.getInstance();
		tasks.finishSinglePlay(new tDataLib.SinglePlayRecord.MusicRecord { m_id = 1, m_difficulty = 1, m_startTime = uUtils.DateToTicker(DateTime.UtcNow), m_money = 60 });
		// Back-dating the record date before saving makes the saved single-play record
		// yesterday's.
		tasks.m_recordDate = DateTime.UtcNow.Date.AddDays(-1);
		tasks.saveRecord();
		tasks.saveSinglePlayRecord();
		tDataLib.ClearData();

		// After a reload the old day's songs are dropped, so none remain to claim.
		Assert.Equal(0, tDataLib.getInstance().m_singlePlayRecord.getPlayedCount());
	}

	[Fact]
	public void StaminaComesBackAPointEvery300SecondsUpToTheCapAlsoWhileThePlayerIsAway()
	{
		EnterLobby();
		dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
		UILabel label = GameObject.Find("PanelParent/LobbyPanel/PhysicalPowerBar/Power").GetComponent<UILabel>();
		Assert.Equal("30 / 30", label.text);
		// Three difficulty-1 songs cost 15 together, taking a full 30 down to 15.
		Assert.True(PhysicalPowerController.expend(PhysicalPowerController.needPhysicalPower(1) * 3));   // three easy songs
		Assert.Equal(15, account.m_physicalPower);

		float step = EngineHost.FrameStep;
		// One-second frames make the 300-second regain land on a known frame; the old step is
		// restored in finally.
		EngineHost.FrameStep = 1f;
		try
		{
			EngineHost.RunFor(298f);   // the saved time is kept in whole seconds: up to a second of the point may be gone
			Assert.Equal("15 / 30", label.text);
			EngineHost.RunFor(2f);
			Assert.Equal("16 / 30", label.text);
		}
		finally
		{
			EngineHost.FrameStep = step;
		}

		EngineHost.SendToAll("OnApplicationPause", true);                // ten minutes in the background
		// Moving the saved since-time back 600 seconds while paused counts as ten minutes away on
		// resume: two points, from 16 to 18.
		account.m_sinceDateTime = DateTime.Parse(account.m_sinceDateTime).AddSeconds(-600).ToString();
		EngineHost.SendToAll("OnApplicationPause", false);
		EngineHost.RunFrame();
		Assert.Equal("18 / 30", label.text);
		// Spending 5 from 18 leaves 13, so the time away was not added again on the next frame.
		Assert.True(PhysicalPowerController.expend(5));                  // the time away is counted once
		Assert.Equal(13, account.m_physicalPower);

		EngineHost.SendToAll("OnApplicationQuit");
		Host.Boot(offline: true);                                        // the player again, an hour and a half later
		account = dLocalAccountList.getInstance().getDefaultAccount();
		// Back-dating by 5400 seconds is worth 18 points, more than the 17 missing from 13, so
		// after saving and logging in the bar shows the cap of 30.
		account.m_sinceDateTime = DateTime.Parse(account.m_sinceDateTime).AddSeconds(-5400).ToString();
		dLocalAccountList.getInstance().save();
		Click("PanelParent/LoginPanel/QuickStart");
		Assert.Equal("30 / 30", GameObject.Find("PanelParent/LobbyPanel/PhysicalPowerBar/Power").GetComponent<UILabel>().text);
	}

	[Fact]
	public void RefillsAreBoughtAtTheSupplyTablesPricesUpToTheDaysCount()
	{
		// start_gold=100 covers all three refills, 10 + 20 + 40 = 70.
		using (ServerTests.Online online = new ServerTests.Online("start_gold=100"))
		{
			GameServer.Role role = QuickStartAs(online, "舞王阿杰");
			dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
			int[] prices = { 10, 20, 40 };   // Configs/Physical_PowerSupply
			for (int i = 0; i < 3; i++)
			{
				// Set low before each offer so each refill visibly ends at the cap of 30.
				account.m_physicalPower = 2;
				Click("PanelParent/LobbyPanel/PhysicalPowerBar/GetMore");
				Assert.Equal(string.Format(LanguageUtil.getText("power_buy_notice"), prices[i]), Text("PanelParent/MessageBoxPanel/content"));
				long gold = role.Gold;
				Click("PanelParent/MessageBoxPanel/btn_yes");

				Assert.True(RunUntil(() => account.m_physicalPower == 30));
				Assert.Equal(i + 1, account.m_alreadyBuyCount);
				Assert.Equal(gold - prices[i], role.Gold);
				EngineHost.RunFor(1.2f);                                     // its tip has gone
			}

			account.m_physicalPower = 2;
			// After three purchases the day's count is used up, so no refill is offered and the
			// not-enough message names the cost of 5.
			Assert.False(PhysicalPowerController.expend(5));                 // no refill left to offer
			Assert.Equal(string.Format(LanguageUtil.getText("power_notice_not_enough"), 5), Text("PanelParent/MessageBoxPanel/content"));
			// A direct request is refused by the server too, which keeps its own count, and
			// stamina stays at 2.
			GameMain.instance.BuyPhysicalPowerFromServer();                  // the server counts too
			Assert.True(RunUntil(() => Text("PanelParent/TipsPanel/Label") == LanguageUtil.getText("notice_power_out_number")));
			Assert.Equal(2, account.m_physicalPower);
		}
	}

	[Theory]
	[InlineData(-1, 3, 1)]   // the first refill of a new day
	[InlineData(0, 1, 2)]
	public void ARefillFillsStaminaAndCountsTheDaysPurchases(int lastBuyDay, int count, int counted)
	{
		EnterLobby();
		dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
		account.m_physicalPower = 0;
		account.m_lastBuyDate = DateTime.Today.AddDays(lastBuyDay).ToString();
		account.m_alreadyBuyCount = count;

		PhysicalPowerController.BuyFull();

		Assert.Equal(30, account.m_physicalPower);
		Assert.Equal(counted, account.m_alreadyBuyCount);
	}

	[Fact]
	public void TheStoreListsTheServersProductsAndAPurchaseTheBillingServiceLeavesUnpaidGrantsNothing()
	{
		using (ServerTests.Online online = new ServerTests.Online())
		{
			GameServer.Role role = QuickStartAs(online, "舞王阿杰");
			long gold = role.Gold;
			// Opening the store asks the server for its products; the request with the role's uid
			// and locale is found in the server's log.
			PanelManager.instance.ShowPanel("PaymentPanelRoot");

			Assert.True(RunUntil(() => Text("PanelParent/PaymentPanelRoot/Info") == LanguageUtil.getText("diamond_select")));
			Assert.True(online.Logged("a=getInventory&uid=" + role.Guid + "&locale=zh_cn"));
			Assert.Equal("60钻石", Text("PanelParent/PaymentPanelRoot/List/diamond_60/Name"));
			Assert.Equal("30", Text("PanelParent/PaymentPanelRoot/List/diamond_300/Price"));

			Click("PanelParent/PaymentPanelRoot/List/diamond_60");
			// With no purchase answer set, the billing plug-in reports the product unpaid and the
			// dialog shows that text.
			Assert.Equal("unpaid: diamond_60", Text("PanelParent/PaymentPanelRoot/Dialog/Message"));
			NativePlugins.PurchaseAnswer = "paid";
			try
			{
				Click("PanelParent/PaymentPanelRoot/List/diamond_300");
				Assert.Equal("paid", Text("PanelParent/PaymentPanelRoot/Dialog/Message"));   // shown, nothing more
			}
			finally
			{
				NativePlugins.PurchaseAnswer = null;
			}
			EngineHost.RunFor(0.5f);
			// Neither click granted gold, either on the server or in the client's copy of the
			// role.
			Assert.Equal(gold, role.Gold);
			Assert.Equal(gold, GameMain.instance.GetLocalRoleData().Gold);

			Click("PanelParent/PaymentPanelRoot/Close");
			Assert.False(PanelManager.instance.IsPanelShowing("PaymentPanelRoot"));
		}
	}

	[Theory]
	[InlineData("31.25,121.5")]
	[InlineData(null)]          // the location service is off: nothing is sent
	public void TheLobbySendsTheDevicesPlaceAndGreysTheConnectionIconWhileNotLoggedIn(string place)
	{
		// The location setting is read from this process-wide environment variable, null meaning
		// the service is off, so it is cleared again in finally.
		Environment.SetEnvironmentVariable(UnityEngine.LocationService.LOCATION_SETTING, place);
		try
		{
			using (ServerTests.Online online = new ServerTests.Online())
			{
				GameServer.Role role = QuickStartAs(online, "舞王阿杰");
				// RunUntil gets a 3-second limit here; with no place set, a false result is the
				// expected outcome.
				Assert.Equal(place != null, RunUntil(() => online.Logged(" is at "), 3f));   // the fix comes after 5 s of game time
				if (place != null)
					Assert.Equal((31.25f, 121.5f), (role.Latitude, role.Longitude));
				UISlicedSprite icon = GameObject.Find("PanelParent/DisconnectedIcon").GetComponent<UISlicedSprite>();
				Assert.Equal(Color.white, icon.color);

				// Stopping the server drops the connection, and the icon turns grey while the
				// client is not logged in.
				online.Server.Stop();
				Assert.True(RunUntil(() => icon.color == Color.gray));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable(UnityEngine.LocationService.LOCATION_SETTING, null);
		}
	}

	[Fact]
	public void TheLoadingWaitingAndTipPanelsShowTheirFrameRateSpinHideAndSayTheError()
	{
		Host.BootFresh(offline: true);
		// 0.6 seconds of frames lets the first half-second average appear, 30.00 at the default
		// frame step.
		EngineHost.RunFor(0.6f);
		Assert.Equal("30.00", Text("PanelParent/LoadingPanel/FPS"));    // averaged over half a second
		Click("PanelParent/LoginPanel/QuickStart");
		Click("PanelParent/CreateRolePanel/Submit");

		// A 1-second timeout: at 0.5 seconds the icon has turned 180 degrees, and by 1.1 seconds
		// the panel is gone.
		PanelManager.instance.showWaitingPanel("等一下", 1f);
		Transform icon = GameObject.Find("PanelParent/WaitingPanel/Icon").transform;
		EngineHost.RunFor(0.5f);
		// Half a turn reads as about 180 in localEulerAngles whatever the direction, so the range
		// only allows for float error.
		Assert.InRange(icon.localEulerAngles.z, 179f, 181f);             // half a turn in half a second, clockwise
		EngineHost.RunFor(0.6f);
		Assert.False(PanelManager.instance.IsPanelShowing("WaitingPanel"));   // timed out

		ProErrorCodes.PushMessage(LanguageUtil.getText("error_panel"));
		Assert.Equal("界面不存在", Text("ErrorCodeTips/Camera/Anchor/UnlockPanel/NeedMoney"));
		// A press and then a release on separate frames make one tap.
		Input.SetMouse(Vector3.zero, true);                              // any tap hides it
		EngineHost.RunFrame();
		Input.SetMouse(Vector3.zero, false);
		EngineHost.RunFrame();
		Assert.Null(GameObject.Find("ErrorCodeTips"));

		// The tip lasts about one second: still showing at 0.9 seconds, gone by 1.1.
		PanelManager.instance.ShowBottomTips("提示");
		EngineHost.RunFor(0.9f);
		Assert.True(PanelManager.instance.IsPanelShowing("TipsPanel"));
		EngineHost.RunFor(0.2f);
		Assert.False(PanelManager.instance.IsPanelShowing("TipsPanel"));
	}

	/// <summary>
	/// At 1/30-second frames the rate is 30 and no tip shows; at 0.1 seconds it is 10, low enough
	/// to show the monitoring tip, which is gone within four seconds once the dance starts.
	/// </summary>
	[Theory]
	[InlineData(1f / 30f, false)]
	[InlineData(0.1f, true)]    // 10 frames a second is at most GameDefine 60's 15
	public void ASlowFrameRateAtTheStagesSetUpShowsTheTipUntilTheDanceStarts(float frame, bool shown)
	{
		EnterLobby();
		Click("PanelParent/LobbyPanel/Practice");
		Click("PanelParent/LocalMusicPanel/MusicPanel/LocalMusicItem(Clone)0");
		float step = EngineHost.FrameStep;
		EngineHost.FrameStep = frame;
		try
		{
			Click("PanelParent/MusicInfoPanel_new/Play");
			Assert.Equal(shown, PanelManager.instance.IsPanelShowing("MonitoringTipsPanel"));
			EngineHost.RunFor(4f);
			Assert.False(PanelManager.instance.IsPanelShowing("MonitoringTipsPanel"));
		}
		finally
		{
			EngineHost.FrameStep = step;
		}
	}

	// ---- helpers ----

	// A new player, offline, in the lobby: a fresh run with no saved files, a role of the default look.
	static void EnterLobby()
	{
		Host.BootFresh(offline: true);
		Click("PanelParent/LoginPanel/QuickStart");
		Click("PanelParent/CreateRolePanel/Submit");
	}

	/// <summary>
	/// Tests one server task record under the World lock; a missing record gives false rather than
	/// throwing.
	/// </summary>
	static bool Saved(ServerTests.Online online, GameServer.Role role, uint id, Func<GameServer.TaskRecord, bool> test)
	{
		lock (online.Server.World)
			return role.Tasks.ContainsKey(id) && test(role.Tasks[id]);
	}

	static Transform Panel(string name)
	{
		return PanelManager.instance.GetPanel(name).transform;
	}

	/// <summary>
	/// The controller of the i-th task row, in the table's child order.
	/// </summary>
	static tTaskItemController Row(Transform rows, int i)
	{
		return rows.GetChild(i).GetComponent<tTaskItemController>();
	}
}
