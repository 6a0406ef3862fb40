/*
 * Turns a push-map stage's pass condition into a star count and the text that tells the player
 * what to reach next. GetCurStarInGame reads live counters from singleton controllers (combo,
 * result, life bar) and compares them with the three thresholds in stage.m_passValues to get 0–3
 * stars. PassConditionExpressInGame uses that star count to pick which threshold to show, and the
 * component's Update writes this text to its label every frame. PassConditionExpressInMap builds
 * the same kind of text from the saved record's star count for the stage info panel.
 * IsPassedMission combines a minimum-life check with having at least one star.
 */
using UnityEngine;

public class mpPassCondition : MonoBehaviour {

    public UILabel m_conditionLabel;

	// Use this for initialization
	void Start ()
    {
        // Visibility is decided once, at Start, from dgDefine.IsPushMap; Unity does not call
        // Update on an inactive object, so the label is only refreshed during push-map play.
        gameObject.SetActive(dgDefine.IsPushMap);
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Both calls read dgDefine.PushMapStage, which mpStageInfoController.OnClickPlay sets
        // before the game starts, so the stage must already be assigned when this object becomes
        // active.
        m_conditionLabel.text = PassConditionExpressInGame(dgDefine.PushMapStage, GetCurStarInGame(dgDefine.PushMapStage));
	}

    /// <summary>
    /// Both lookups use the dictionary indexer, so a stageId missing from m_stageDic or m_recordDic
    /// throws KeyNotFoundException. The saved star count (0–2) indexes m_passValues to show the
    /// threshold for the next star. At 3 stars every case breaks and an empty string is returned,
    /// so no threshold is shown once the stage is fully cleared.
    /// </summary>
    public static string PassConditionExpressInMap(uint stageId)
    {
        mpDataLib.Stage stage = mpDataLib.getInstance().m_stageDic[stageId];
        mpDataLib.Record record = mpDataLib.getInstance().m_recordDic[stageId];

        switch (stage.m_passCondition)
        {
            case mpDataLib.PassCondition.kCombo:
                if (record.m_star < 3)
                {
                    return string.Format(LanguageUtil.getText("mp_combo_achieve"), stage.m_passValues[record.m_star]);
                }
                break;
            case mpDataLib.PassCondition.kScore:
                if (record.m_star < 3)
                {
                    return string.Format(LanguageUtil.getText("mp_score_achieve"), stage.m_passValues[record.m_star]);
                }
                break;
            case mpDataLib.PassCondition.kAccuracy:
                if (record.m_star < 3)
                {
                    // Accuracy thresholds are stored as a fraction times 10000, so 9500 becomes
                    // 0.95f and the "00%" format prints it as "95%".
                    return string.Format(LanguageUtil.getText("mp_accuracy_achieve"), (stage.m_passValues[record.m_star] / 10000f).ToString("00%"));
                }
                break;
            case mpDataLib.PassCondition.kMissMore:
                if (record.m_star < 3)
                {
                    return string.Format(LanguageUtil.getText("mp_miss_achieve"), stage.m_passValues[record.m_star]);
                }
                break;
            case mpDataLib.PassCondition.kMissLess:
                if (record.m_star < 3)
                {
                    return string.Format(LanguageUtil.getText("mp_miss_less_than"), stage.m_passValues[record.m_star]);
                }
                break;
            case mpDataLib.PassCondition.kCritical:
                if (record.m_star < 3)
                {
                    return string.Format(LanguageUtil.getText("mp_critical_achieve"), stage.m_passValues[record.m_star]);
                }
                break;
            case mpDataLib.PassCondition.kPerfect:
                if (record.m_star < 3)
                {
                    return string.Format(LanguageUtil.getText("mp_perfect_achieve"), stage.m_passValues[record.m_star]);
                }
                break;
            case mpDataLib.PassCondition.kLife:
                if (record.m_star < 3)
                {
                    // A first life threshold of 0 selects a fixed text with no number, whatever
                    // the saved star count.
                    if (stage.m_passValues[0] == 0)
                    {
                        return LanguageUtil.getText("mp_life_zero");
                    }
                    else
                    {
                        return string.Format(LanguageUtil.getText("mp_life_achieve_in_map"), stage.m_passValues[record.m_star]);
                    }
                }
                break;
            default:
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// The star count comes from the caller; Update passes the live result of GetCurStarInGame.
    /// Unlike the map version, reaching 3 stars returns a success text rather than an empty string.
    /// </summary>
    public static string PassConditionExpressInGame(mpDataLib.Stage stage, int curStar)
    {
        switch (stage.m_passCondition)
        {
            case mpDataLib.PassCondition.kCombo:
                if (curStar < 3)
                {
                    return string.Format(LanguageUtil.getText("mp_combo_achieve"), stage.m_passValues[curStar]);
                }
                else
                {
                    return LanguageUtil.getText("mp_target_success");
                }
            case mpDataLib.PassCondition.kScore:
                if (curStar < 3)
                {
                    return string.Format(LanguageUtil.getText("mp_score_achieve"), stage.m_passValues[curStar]);
                }
                else
                {
                    return LanguageUtil.getText("mp_target_success");
                }
            case mpDataLib.PassCondition.kAccuracy:
                if (curStar < 3)
                {
                    // Same scaling as the map text: a stored 9000 is shown as "90%".
                    return string.Format(LanguageUtil.getText("mp_accuracy_achieve"), (stage.m_passValues[curStar] / 10000f).ToString("00%"));
                }
                else
                {
                    return LanguageUtil.getText("mp_accuracy_target_success");
                }
            case mpDataLib.PassCondition.kMissMore:
                if (curStar < 3)
                {
                    return string.Format(LanguageUtil.getText("mp_miss_achieve"), stage.m_passValues[curStar]);
                }
                else
                {
                    return LanguageUtil.getText("mp_target_success");
                }
            case mpDataLib.PassCondition.kMissLess:
                // Here 0 stars means the miss count is no longer below m_passValues[0] (see
                // GetCurStarInGame), so a failure text is shown. With 1–3 stars the text always
                // shows m_passValues[0], the first limit, rather than a per-star threshold.
                if (curStar == 0)
                {
                    return LanguageUtil.getText("mp_target_fail");
                }
                else
                {
                    return string.Format(LanguageUtil.getText("mp_miss_less_than"), stage.m_passValues[0]);
                }
            case mpDataLib.PassCondition.kCritical:
                if (curStar < 3)
                {
                    return string.Format(LanguageUtil.getText("mp_critical_achieve"), stage.m_passValues[curStar]);
                }
                else
                {
                    return LanguageUtil.getText("mp_target_success");
                }
            case mpDataLib.PassCondition.kPerfect:
                if (curStar < 3)
                {
                    return string.Format(LanguageUtil.getText("mp_perfect_achieve"), stage.m_passValues[curStar]);
                }
                else
                {
                    return LanguageUtil.getText("mp_target_success");
                }
            case mpDataLib.PassCondition.kLife:
                // The zero-threshold test comes before the star test on purpose: GetCurStarInGame
                // returns 3 in that case, so checking curStar first would show the life success
                // text instead of the zero-life text.
                if (stage.m_passValues[0] == 0)
                {
                    return LanguageUtil.getText("mp_life_zero");
                }
                else if (curStar < 3)
                {
                    return string.Format(LanguageUtil.getText("mp_life_achieve_in_map"), stage.m_passValues[curStar]);
                }
                else
                {
                    return LanguageUtil.getText("mp_life_target_success");
                }
            default:
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// Each condition maps one live counter to 0–3 stars by testing the highest threshold first:
    /// m_passValues[2] gives 3 stars, [1] gives 2 and [0] gives 1. For example, with combo
    /// thresholds {50, 100, 200} and a max combo of 120, the value fails 200, passes 100, and the
    /// method returns 2. Conditions not listed return 0.
    /// </summary>
    public static int GetCurStarInGame(mpDataLib.Stage stage)
    {
        switch (stage.m_passCondition)
        {
            case mpDataLib.PassCondition.kCombo:
                if (dgUIComboController.sInstance.m_max_PCombo >= stage.m_passValues[2])
                {
                    return 3;
                }
                else if (dgUIComboController.sInstance.m_max_PCombo >= stage.m_passValues[1])
                {
                    return 2;
                }
                else if (dgUIComboController.sInstance.m_max_PCombo >= stage.m_passValues[0])
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            case mpDataLib.PassCondition.kScore:
                int selfScore = gStaticFun.GetSelfScore();
                if (selfScore >= stage.m_passValues[2])
                {
                    return 3;
                }
                else if (selfScore >= stage.m_passValues[1])
                {
                    return 2;
                }
                else if (selfScore >= stage.m_passValues[0])
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            case mpDataLib.PassCondition.kAccuracy:
                // The precision rate is scaled by 10000 and truncated so it matches the stored
                // thresholds; 0.95237 becomes 9523.
                int percisionRate = (int)(dgUIResultController.sInstance.ComputerPercisionRate() * 10000f);
                if (percisionRate >= stage.m_passValues[2])
                {
                    return 3;
                }
                else if (percisionRate >= stage.m_passValues[1])
                {
                    return 2;
                }
                else if (percisionRate >= stage.m_passValues[0])
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            case mpDataLib.PassCondition.kMissMore:
                if (dgUIResultController.sInstance.m_missNum >= stage.m_passValues[2])
                {
                    return 3;
                }
                else if (dgUIResultController.sInstance.m_missNum >= stage.m_passValues[1])
                {
                    return 2;
                }
                else if (dgUIResultController.sInstance.m_missNum >= stage.m_passValues[0])
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            case mpDataLib.PassCondition.kMissLess:
                // The strict "<" makes fewer misses worth more stars, so thresholds have to fall
                // from [0] to [2]. With {10, 5, 2}: 1 miss gives 3 stars, 4 misses give 2, 7 give
                // 1, and 10 or more give 0.
                if (dgUIResultController.sInstance.m_missNum < stage.m_passValues[2])
                {
                    return 3;
                }
                else if (dgUIResultController.sInstance.m_missNum < stage.m_passValues[1])
                {
                    return 2;
                }
                else if (dgUIResultController.sInstance.m_missNum < stage.m_passValues[0])
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            case mpDataLib.PassCondition.kCritical:
                if (dgUIResultController.sInstance.m_criticalNum >= stage.m_passValues[2])
                {
                    return 3;
                }
                else if (dgUIResultController.sInstance.m_criticalNum >= stage.m_passValues[1])
                {
                    return 2;
                }
                else if (dgUIResultController.sInstance.m_criticalNum >= stage.m_passValues[0])
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            case mpDataLib.PassCondition.kPerfect:
                if (dgUIResultController.sInstance.m_perfectNum >= stage.m_passValues[2])
                {
                    return 3;
                }
                else if (dgUIResultController.sInstance.m_perfectNum >= stage.m_passValues[1])
                {
                    return 2;
                }
                else if (dgUIResultController.sInstance.m_perfectNum >= stage.m_passValues[0])
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            case mpDataLib.PassCondition.kLife:
                // A zero first threshold means the condition is always met, so 3 stars are
                // returned without reading the life bar.
                if (stage.m_passValues[0] == 0)
                {
                    return 3;
                }
                // percent() is multiplied by 100 and truncated before comparing, so a return of
                // 0.675 is compared as 67.
                int curLife = (int)(dgUILifeBarController.sInstance.percent() * 100f);
                if (curLife >= stage.m_passValues[2])
                {
                    return 3;
                }
                else if (curLife >= stage.m_passValues[1])
                {
                    return 2;
                }
                else if (curLife >= stage.m_passValues[0])
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            default:
                break;
        }

        return 0;
    }

    /// <summary>
    /// Failure comes either from life below PUSH_MAP_MIN_LIFE or from zero stars. The life check is
    /// skipped when no life bar instance exists.
    /// </summary>
    public static bool IsPassedMission()
    {
        if (null != dgUILifeBarController.sInstance)
        {
            if (dgUILifeBarController.sInstance.life < dgUILifeBarController.sInstance.PUSH_MAP_MIN_LIFE)
            {
                return false;
            }
        }

        // Uses the same global stage that Update reads, so the pass result matches what the label
        // showed.
        int stars = GetCurStarInGame(dgDefine.PushMapStage);

        return stars > 0;
    }
}
