using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Evens out the RingStar score across charts. Calculate plays the loaded chart through with every
/// judgement Perfect, in the order the notes are hit: each tap, arrow and hold or slide tick (one on
/// the press, then one every CHECK_COMBO_BEAT_WHEN_TOUCH beats up to the note's maxCombo) adds one
/// to the combo and scores its base points times the combo factor, as ScoreConfig.GetScore does.
/// AdjustFactor then scales every note's points so that such a full play of any chart scores
/// FULL_SCORE times the song's difficulty factor (Music.MusicFactor).
/// </summary>
public class SimScore
{
	public static float FULL_SCORE = 100000f;

	private static float sAdjustFactor = 1f;

	public static float AdjustFactor()
	{
		return sAdjustFactor;
	}

	/// <summary>
	/// beatList holds the chart's rsDataLib.Beat entries.
	/// </summary>
	public static void Calculate(ArrayList beatList)
	{
		// When each scoring hit happens (in beats) and its base points.
		List<KeyValuePair<float, int>> hits = new List<KeyValuePair<float, int>>();
		foreach (rsDataLib.Beat beat in beatList)
		{
			if (beat.m_type == rsBeatController.Type.kHold || beat.m_type == rsBeatController.Type.kSlide)
			{
				for (int tick = 0; tick < beat.m_maxCombo; tick++)
				{
					float at = beat.m_beat + tick * rsDataLib.CHECK_COMBO_BEAT_WHEN_TOUCH;
					hits.Add(new KeyValuePair<float, int>(at, ScoreConfig.GetBasicByType(beat.m_type, tick == 0)));
				}
			}
			else
			{
				hits.Add(new KeyValuePair<float, int>(beat.m_beat, ScoreConfig.GetBasicByType(beat.m_type, true)));
			}
		}

		float fullScore = 0f;
		int combo = 0;
		foreach (KeyValuePair<float, int> hit in hits.OrderBy(h => h.Key))
		{
			combo++;
			fullScore += hit.Value * ScoreConfig.GetComboFactor(combo) * ScoreConfig.GetResultFactor(GestureResult.kPerfect);
		}

		sAdjustFactor = fullScore > 0f ? FULL_SCORE * ScoreConfig.fMusicDiffFactor / fullScore : 1f;
	}
}
