/*
 * Spawns note sections on schedule and applies the outcome of each judged tap. Every frame it asks
 * tpTapLibrary for a section due at the shared uTimer clock and places it at
 * tpPanelController.sTopPos. showResult handles each judged tap: it disables the collider, records
 * the result on the owning section, and sets the result sprite and score. It also tells the local
 * dancer's controller about success or failure, and extends or resets the combo.
 */
using UnityEngine;

public class tpTapManager : MonoBehaviour
{

    public static tpTapManager sInstance = null;

    public tpSectionController m_prefab_section;

    void Awake()
    {
        sInstance = this;
    }

    void Update()
    {
        updateTime();
    }
    private void updateTime()
    {
        tpSection sec = tpTapLibrary.getInstance().getSection(uTimer.instance.timer);
        if (sec != null)
        {
            createSection(sec);
        }
    }
    private void createSection(tpSection sec)
    {
        tpSectionController obj = Instantiate(m_prefab_section) as tpSectionController;
        obj.initWithSection(sec);
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(tpPanelController.sTopPos.x, tpPanelController.sTopPos.y, 0);
    }

    public void showResult(GestureResult gesResult, tpTapController tapController)
    {
        // Turning the collider off first keeps the same tap from being judged twice by a later
        // linecast.
        tapController.GetComponent<BoxCollider>().enabled = false;
        // Must run before destroy(false), which moves the tap out of its section.
        tpSectionController obj = tapController.transform.parent.GetComponent<tpSectionController>();
        obj.addResult(gesResult);

        switch (gesResult)
        {
            case GestureResult.kGood:
                tapController.destroy(false);
                dgUIResultController.sInstance.setSprite(dgDefine.RESULT_STRING_GOOD);
                dgUIScoreController.sInstance.addScore(dgDefine.GESTURE_SCORE_GOOD);
                break;
            case GestureResult.kGreat:
                tapController.destroy(false);
                dgUIResultController.sInstance.setSprite(dgDefine.RESULT_STRING_GREAT);
                dgUIScoreController.sInstance.addScore(dgDefine.GESTURE_SCORE_GREAT);
                break;
            case GestureResult.kPerfect:
                tapController.destroy(false);
                dgUIResultController.sInstance.setSprite(dgDefine.RESULT_STRING_PERFECT);
                dgUIScoreController.sInstance.addScore(dgDefine.GESTURE_SCORE_PERFECT);
                break;
            case GestureResult.kMiss:
                // A missed tap is removed at once, without the fade that hits get.
                tapController.destroy(true);
                dgUIResultController.sInstance.setSprite(dgDefine.RESULT_STRING_MISS);
                dgUIScoreController.sInstance.addScore(dgDefine.GESTURE_SCORE_MISS);
                break;
            // Any other value adds no score, yet still counts as a success below and resets the
            // combo.
            default:
                break;
        }

        dgDancerController playerCtrl = GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>();
        if (gesResult == GestureResult.kMiss)
            playerCtrl.Failed();
        else
            playerCtrl.Success();

        // Only perfects extend the streak; good and great both reset it.
        if (gesResult == GestureResult.kPerfect)
        {
            dgUIComboController.sInstance.addCombo();
        }
        else
        {
            dgUIComboController.sInstance.reset();
        }
    }
}
