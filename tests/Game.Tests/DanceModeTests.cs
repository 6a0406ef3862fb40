using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Solo;

/// <summary>
/// The other dance modes on song01 (120 BPM): tap lanes (Resources/Configs/song01_tap.xml: taps in
/// lanes 1 and 2 at 4 s and 4.5 s, a held note of three rows in lane 3 from 5 s, a tap in lane 4 at 8 s),
/// rhythm gestures (song01_rhythm.xml: a tap at 4 s, a right swipe at 5 s, an up-left swipe at 6 s, a
/// two-finger up swipe at 7 s, then a double tap at 9 s and a down swipe at 10 s) and the visual-pad prompts
/// of the free play (song01MOD1.txt: up, right, left, then submit as the time-bar marker comes back to its
/// line at 13.75 s, when the timeline ends the dance).
/// No path in the game picks the tap or the rhythm mode (OnSelecteMusic and the room's modes choose the
/// visual-pad family), so those tests start the solo dance as OnSelecteMusic does with the mode set and its
/// chart loaded by GameMain.LoadGestureConfig.
/// </summary>
public class DanceModeTests
{
	const string Lanes = "PanelParent/DanceUI/GamePanel/tpTapManager(Clone)/";
	const string Pad = "PanelParent/DanceUI/GamePanel/vpGestureManager(Clone)/";
	const float Frame = 1 / 30f;

	[Fact]
	public void TapLanesGradeEachPressByTheNotesDistanceAndAHeldNoteShrinksToAPerfect()
	{
		StartMode(DanceMode.kNormal);
		Press("Lane1", 4.0f - 0.15f);            // a great: the combo counts perfects only
		Press("Lane2", 4.5f);                    // perfect
		Press("Lane3", 5.0f);                    // the held note
		Transform held = Note(TapType.kContinuous).transform;
		RunTo(5.4f);
		Assert.True(held.localScale.y < 3 * tpSectionController.TAP_SIZE);   // it shrinks as it passes the lane
		RunTo(6.2f);
		Release("Lane3");
		RunTo(9.5f);                             // the tap in lane 4 left the screen

		dgUIResultController r = dgUIResultController.sInstance;
		Assert.Equal(new[] { 2, 1, 0, 1 }, new[] { r.m_perfectNum, r.m_greatNum, r.m_goodNum, r.m_missNum });
		Assert.Equal(4 + 4 + 3, dgUIScoreController.sInstance.m_score);
		Assert.Equal(2, dgUIComboController.sInstance.m_max_PCombo);
		Assert.Equal(0, dgUIComboController.sInstance.m_combo);
	}

	[Theory]
	[InlineData(0, "perfect")]
	[InlineData(5, "great")]
	[InlineData(-4, "great")]
	[InlineData(10, "good")]
	[InlineData(-12, "good")]
	[InlineData(-18, "none")]   // the note is under the lane's reach but too far for a grade
	public void ALaneGradesTheNoteByItsDistanceInTapSizes(int frames, string grade)
	{
		StartMode(DanceMode.kNormal);
		Press("Lane1", 4.0f + frames * Frame);

		dgUIResultController r = dgUIResultController.sInstance;
		Assert.Equal(Graded(grade), new[] { r.m_perfectNum, r.m_greatNum, r.m_goodNum, r.m_missNum });
	}

	[Fact]
	public void AHeldNoteLetGoEarlyGetsNoGradeAndMissesWhenItLeavesTheScreen()
	{
		StartMode(DanceMode.kNormal);
		Press("Lane3", 5.0f);
		RunTo(5.3f);
		Release("Lane3");
		RunTo(5.9f);
		dgUIResultController r = dgUIResultController.sInstance;
		Assert.Equal(new[] { 0, 2 }, new[] { r.m_perfectNum, r.m_missNum });   // lanes 1 and 2 were not pressed
		RunTo(7.5f);
		Assert.Equal(new[] { 0, 3 }, new[] { r.m_perfectNum, r.m_missNum });
	}

	[Fact]
	public void RhythmGesturesAreJudgedAtTheTargetLineAndThoseNotMadeMissPastIt()
	{
		StartMode(DanceMode.kRhythm);
		Stroke(4.0f, Tap(0));
		Stroke(5.0f, Slide(0, 1, 0));
		Stroke(6.08f, Slide(0, -1, 1));               // great: 0.08 s late
		Stroke(7.0f, Slide(0, 0, 1), Slide(1, 0, 1));   // both fingers up
		RunTo(11f);                                   // the double tap and the down swipe are not made

		dgUIResultController r = dgUIResultController.sInstance;
		Assert.Equal(new[] { 3, 1, 0, 2 }, new[] { r.m_perfectNum, r.m_greatNum, r.m_goodNum, r.m_missNum });
		Assert.Equal(4 + 4 + 3 + 4, dgUIScoreController.sInstance.m_score);
		Assert.Equal(2, dgUIComboController.sInstance.m_max_PCombo);
		Assert.Equal(0, dgUIComboController.sInstance.m_combo);
	}

	[Theory]
	[InlineData(5.0f, "right", "perfect")]
	[InlineData(5.0f, "up", "none")]            // a stroke the prompt does not need
	[InlineData(5.0f, "tap", "none")]
	[InlineData(6.0f, "upleft", "perfect")]     // eight directions
	[InlineData(6.0f, "left", "none")]
	[InlineData(7.0f, "up", "none")]            // half of a double gesture
	[InlineData(7.0f, "up+up", "perfect")]
	[InlineData(9.0f, "tap+tap", "perfect")]
	[InlineData(4.08f, "tap", "great")]
	[InlineData(3.82f, "tap", "good")]
	[InlineData(3.7f, "tap", "none")]           // not yet within reach of the line
	public void AStrokeCountsOnlyForThePromptNearestTheLineAndOnlyWhenItNeedsIt(float at, string strokes, string grade)
	{
		StartMode(DanceMode.kRhythm);
		List<Touch[]> fingers = new List<Touch[]>();
		string[] parts = strokes.Split('+');
		for (int i = 0; i < parts.Length; i++)
		{
			Dictionary<string, Touch[]> made = new Dictionary<string, Touch[]>
			{
				{ "tap", Tap(i) }, { "right", Slide(i, 1, 0) }, { "up", Slide(i, 0, 1) }, { "left", Slide(i, -1, 0) }, { "upleft", Slide(i, -1, 1) },
			};
			fingers.Add(made[parts[i]]);
		}
		RunTo(at - 2 * Frame);
		dgUIResultController r = dgUIResultController.sInstance;
		int missed = r.m_missNum;                     // the prompts before it, not made
		Stroke(at, fingers.ToArray());

		Assert.Equal(Graded(grade), new[] { r.m_perfectNum, r.m_greatNum, r.m_goodNum, r.m_missNum - missed });
	}

	[Fact]
	public void OutsideTheRhythmModeAKeyTakesARandomTypeOfItsDifficulty()
	{
		EnterLobby();
		Assert.NotNull(GameData.instance.getMusicData(1));   // the song list, as a song's start loads it
		gStaticVarNew.instance.sDanceMode = DanceMode.kVisualPad;
		SortedSet<GestureType> cross = new SortedSet<GestureType>(), diagonal = new SortedSet<GestureType>();
		for (int i = 0; i < 30; i++)
		{
			Assert.True(dgGestureLibrary.getInstance().loadGesture(1));
			foreach (dgSection section in dgGestureLibrary.getInstance().m_sectionQueue)
				foreach (dgGesture key in section.m_gestureList)
				{
					if (key.m_difficult == 2)
						cross.Add(key.m_type);
					else if (key.m_difficult == 3)
						diagonal.Add(key.m_type);
				}
		}
		Assert.Equal(new[] { GestureType.kArrowRight, GestureType.kArrowUp, GestureType.kArrowLeft, GestureType.kArrowDown }, cross);
		Assert.Equal(new[] { GestureType.kArrowUpRight, GestureType.kArrowUpLeft, GestureType.kArrowDownLeft, GestureType.kArrowDownRight }, diagonal);
	}

	[Fact]
	public void EachModeReadsItsOwnChart()
	{
		EnterLobby();
		Assert.NotNull(GameData.instance.getMusicData(1));   // the song list, as a song's start loads it
		Assert.True(tpTapLibrary.getInstance().loadTap(1));
		Assert.Equal(2, tpTapLibrary.getInstance().m_sectionQueue.Count);
		gStaticVarNew.instance.sDanceMode = DanceMode.kRhythm;
		Assert.True(dgGestureLibrary.getInstance().loadGesture(1));
		Assert.Equal(2, dgGestureLibrary.getInstance().m_sectionQueue.Count);
		vpGestureLibrary timeline = vpGestureLibrary.getInstance();
		Assert.True(timeline.loadRomantic(1));                // the MOD chart, with its partner column
		Assert.Equal(3, ((vpSection)timeline.m_secList[6]).m_gesList.Count);
		Assert.True(timeline.loadAppointment(1));             // Configs/song01: no partner column
		Assert.Equal(vpEventType.kGameOver, ((vpSection)timeline.m_secList[7]).m_event);
	}

	[Fact]
	public void TheFreePlaysPromptsAreMatchedInOrderAndTheSubmitIsGradedByTheTimeBar()
	{
		StartSong01();
		Assert.Equal(DanceMode.kVisualPad, gStaticVarNew.instance.sDanceMode);
		RunTo(12.4f);                                 // the section of 11.75 s shows its prompts 0.4 s in
		Button("Right");                              // out of order: nothing
		Button("Submit");                             // before the arrows: nothing
		foreach (string arrow in new[] { "Up", "Right", "Left" })
			Button(arrow);
		RunTo(13.7f);
		Button("Submit");
		Assert.Equal(1, dgUIResultController.sInstance.m_perfectNum);
		Assert.Equal(4, dgUIScoreController.sInstance.m_score);
		Assert.Equal("Prefab x 1", GameObject.Find("PanelParent/DanceUI/GamePanel/Normal/Prefab").GetComponent<UILabel>().text);

		EngineHost.RunFor(14f);                       // the timeline's end event, the end animation, the result panel
		Assert.Equal("4", GameObject.Find("PanelParent/DanceUI/EndPanel/LocalEnding(Clone)/First/Score").GetComponent<UILabel>().text);
		Assert.Equal("1", GameObject.Find("PanelParent/DanceUI/EndPanel/LocalEnding(Clone)/Second/Perfect").GetComponent<UILabel>().text);
	}

	[Theory]
	[InlineData(13.70f, "perfect")]   // the marker 2.5 px before its line (0.125 of the 20 px unit)
	[InlineData(13.55f, "great")]
	[InlineData(13.35f, "good")]
	[InlineData(13.20f, "none")]      // too far: the section closes without a grade
	public void TheSubmitIsGradedByHowFarTheMarkerIsFromItsLine(float at, string grade)
	{
		StartSong01();
		RunTo(12.4f);
		foreach (string arrow in new[] { "Up", "Right", "Left" })
			Button(arrow);
		RunTo(at);
		dgUIResultController r = dgUIResultController.sInstance;
		int missed = r.m_missNum;                     // song01's RingStar notes, not pressed
		Button("Submit");

		Assert.Equal(Graded(grade), new[] { r.m_perfectNum, r.m_greatNum, r.m_goodNum, r.m_missNum - missed });
	}

	[Fact]
	public void PromptsNotSubmittedMissOnceTheMarkerPassesTheGoodWindowAfterTheirSection()
	{
		StartSong01();
		((vpSection)vpGestureLibrary.getInstance().m_secList[7]).m_event = vpEventType.kNone;   // no end at 13.75 s
		RunTo(14.1f);
		int before = dgUIResultController.sInstance.m_missNum;
		RunTo(14.3f);                                 // the marker is 24 px (1.2 units) past its line at 14.23 s
		Assert.Equal(before + 1, dgUIResultController.sInstance.m_missNum);
	}

	[Fact]
	public void TheRomanticPlacesAreOneSlotPerGestureCentredByHalfTheSlotsRoundedUp()
	{
		StartSong01();
		GameMain.instance.GetLocalRoleData().sex = 1;   // her partner's prompts are the chart's gesture column
		RunTo(12.0f);
		vpGestureManager manager = vpGestureManager.sInstance;
		manager.SetRandomElement();
		manager.SetRandomElement();                   // drawn once per section: the second fill replaces the first
		manager.createRomanticPartnerSection();

		List<float> xs = new List<float>();
		foreach (vpSectionController section in manager.GetComponentsInChildren<vpSectionController>())
			if (section.m_isPartnerSection)
				foreach (vpGestureController prompt in section.GetComponentsInChildren<vpGestureController>())
					xs.Add(prompt.transform.localPosition.x / vpSectionController.UNIT_SEPARATION);
		xs.Sort();
		Assert.Equal(new[] { -2f, -1f, 0f }, xs);
	}

	// ---- helpers ----

	// The counts of perfects, greats, goods and misses that one grade ("none" for no grade) gives.
	static int[] Graded(string grade)
	{
		int[] counts = new int[4];
		if (grade != "none")
			counts[Array.IndexOf(new[] { "perfect", "great", "good" }, grade)] = 1;
		return counts;
	}

	// Song01 in the solo dance scene in the given mode: OnSelecteMusic's settings with that mode, the mode's chart.
	static void StartMode(DanceMode mode)
	{
		EnterLobby();
		Music song = GameData.instance.getMusicData(1);
		gStaticVarNew.instance.sDanceMode = mode;
		dgDefine.IdanceModel = IsDanceModel.Local_Dance;
		gStaticVarNew.instance.sMusicId = 1;
		gStaticVarNew.instance.sMusicName = song.Name;
		gStaticVarNew.instance.sMusicBPM = song.BPM;
		gStaticVarNew.instance.sDgBackgroundID = -1;
		GameMain.instance.LoadGestureConfig(1);
		GameMain.instance.ChangeScene(_enScene.Stand_alone);
	}

	static void Press(string lane, float at)
	{
		RunTo(at);
		GameObject.Find(Lanes + lane).SendMessage("OnPress", true);
	}

	static void Release(string lane)
	{
		GameObject.Find(Lanes + lane).SendMessage("OnPress", false);
	}

	static tpTapController Note(TapType type)
	{
		foreach (tpTapController note in GameObject.Find("PanelParent").GetComponentsInChildren<tpTapController>())
			if (note.m_info.m_type == type)
				return note;
		Assert.Fail("no " + type + " note");
		return null;
	}

	// A finger's touch over two frames: down, then up where it went down (a tap) or 40 pixels away (a slide).
	static Touch[] Tap(int finger)
	{
		Vector2 at = new Vector2(480, 320);
		return new[] { new Touch(finger, at, TouchPhase.Began), new Touch(finger, at, TouchPhase.Ended) };
	}

	static Touch[] Slide(int finger, float x, float y)
	{
		Vector2 at = new Vector2(480, 320);
		return new[] { new Touch(finger, at, TouchPhase.Began), new Touch(finger, at + new Vector2(x, y).normalized * 40f, TouchPhase.Moved) };
	}

	// The fingers go down a frame before `at` and make their stroke in the frame that reaches it.
	static void Stroke(float at, params Touch[][] fingers)
	{
		RunTo(at - 2 * Frame);
		for (int phase = 0; phase < 2; phase++)
		{
			Touch[] now = new Touch[fingers.Length];
			for (int i = 0; i < fingers.Length; i++)
				now[i] = fingers[i][phase];
			Input.SetTouches(now);
			EngineHost.RunFrame();
		}
		Input.SetTouches();
	}

	static void Button(string name)
	{
		GameObject button = GameObject.Find(Pad + name);
		button.SendMessage("OnPress", true);
		EngineHost.RunFrame();
		button.SendMessage("OnPress", false);
	}
}
