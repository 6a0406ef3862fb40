/*
 * Shows a per-hit judgement popup: it picks a sprite for the gesture result, sets the combo label,
 * and feeds score, life bar, dancer animation and combo counter. It spawns a burst effect matching
 * the beat type and destroys itself after a fixed delay. A static list tracks popups still on
 * screen, and a new non-linked result clears them all, while linked results stack briefly before
 * clearing. While alive the popup follows its target's x and y every frame. AddCombo repeats the
 * same bookkeeping as a perfect tap without creating any popup.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 结果显示控制
/// </summary>
public class rsResultController : MonoBehaviour
{
    // delay before destroy
    public static float DEFAULT_DESTROY_TIME = 2.0f;
    // ring delay before beat if result is good
    public static float RESULT_TIMER_BEFORE_BEAT_GOOD = 0.4375f;
    /// <summary>
    /// Each window narrows from good to perfect, and each after-beat value mirrors its before-beat
    /// value, so the perfect window runs from 0.075 before to 0.075 after the beat.
    /// </summary>
    public static float RESULT_TIMER_BEFORE_BEAT_GOOD_BETTER = 0.3125f;
    public static float RESULT_TIMER_BEFORE_BEAT_GREAT = 0.1875f;
    public static float RESULT_TIMER_BEFORE_BEAT_PERFECT = 0.075f;
    public static float RESULT_TIMER_AFTER_BEAT_PERFECT = 0.075f;
    public static float RESULT_TIMER_AFTER_BEAT_GREAT = 0.1875f;
    public static float RESULT_TIMER_AFTER_BEAT_GOOD_BETTER = 0.3125f;
    public static float RESULT_TIMER_AFTER_BEAT_GOOD = 0.4375f;
    // boom pool
    public GameObject m_show;
    public GameObject m_score;
    /// <summary>
    /// Burst prefabs, one per beat type, instantiated by show and placed beside the popup; arrow
    /// and new-arrow beats share m_boomArrow.
    /// </summary>
    public GameObject m_boomTap;
    public GameObject m_boomSlide;
    public GameObject m_boomHold;
    public GameObject m_boomArrow;
	// plain target, hide in inspector
	[HideInInspector]
	public GameObject m_target;

    /// <summary>
    /// Counts linked results since the last clear, and is reset only when a linked result pushes it
    /// past 2.
    /// </summary>
    public static int sLinkedCount = 0;

    /// <summary>
    /// Popups created by show that may still be visible; entries can already be destroyed by
    /// disappear, hence the null check when clearing.
    /// </summary>
    public static ArrayList sResultList = new ArrayList();
    /// <summary>
    /// 根据类型显示结果 
    /// </summary>
    public void show(GestureResult type, rsBeatController.Type beatType, GameObject target, bool isPlaySound, bool isFirst, bool isLinked)
    {
        // Linked calls stack: the 1st and 2nd keep earlier popups, and the 3rd sets the count to
        // 3, resets it to 0 and clears. A non-linked call always clears but leaves sLinkedCount
        // untouched.
        if ( isLinked )
        {
            ++sLinkedCount;
        }
        if ( !isLinked || sLinkedCount > 2 )
        {
            if ( isLinked )
            {
                sLinkedCount = 0;
            }
            foreach ( rsResultController c in sResultList )
            {
                if ( null != c )
                {
                    Destroy(c.gameObject);
                }
            }
            sResultList.Clear();
        }
        // Added after the clear so this popup is never removed by its own call.
        sResultList.Add(this);

		m_target = target;

        UISprite toShow = m_show.GetComponent<UISprite>();
        // Each branch sets the sprite and records the result string; a type matching no branch
        // keeps the prefab's sprite and records nothing.
        if (GestureResult.kMiss == type)
        {
            toShow.spriteName = "miss";
            // A miss hides the combo label and its children instead of writing a number.
            m_score.SetActiveRecursively(false);
            dgUIResultController.sInstance.RememberResult(dgDefine.RESULT_STRING_MISS, isFirst);
        }
        else if (GestureResult.kGood == type)
        {
            if (isPlaySound)
            {
                NGUITools.PlaySound(rsDataLib.sInstance.m_audioPerfect);
            }
            // Shows m_combo + 1 because the combo counter is only incremented later, in checkCombo
            // near the end of show.
            m_score.GetComponent<UILabel>().text = (dgUIComboController.sInstance.m_combo + 1).ToString();
            toShow.spriteName = "good";
            dgUIResultController.sInstance.RememberResult(dgDefine.RESULT_STRING_GOOD, isFirst);
        }
        else if (GestureResult.kGoodBetter == type)
        {
            if (isPlaySound)
            {
                NGUITools.PlaySound(rsDataLib.sInstance.m_audioPerfect);
            }
            m_score.GetComponent<UILabel>().text = (dgUIComboController.sInstance.m_combo + 1).ToString();
            // Good-better reuses the "good" sprite but records its own result string.
            toShow.spriteName = "good";
            dgUIResultController.sInstance.RememberResult(dgDefine.RESULT_STRING_GOODBETTER, isFirst);
        }
        else if (GestureResult.kGreat == type)
        {
            if (isPlaySound)
            {
                NGUITools.PlaySound(rsDataLib.sInstance.m_audioPerfect);
            }
            m_score.GetComponent<UILabel>().text = (dgUIComboController.sInstance.m_combo + 1).ToString();
            toShow.spriteName = "great";
            dgUIResultController.sInstance.RememberResult(dgDefine.RESULT_STRING_GREAT, isFirst);
        }
        else if(GestureResult.kPerfect == type)
        {
            if (isPlaySound)
            {
                NGUITools.PlaySound(rsDataLib.sInstance.m_audioPerfect);
            }
            m_score.GetComponent<UILabel>().text = (dgUIComboController.sInstance.m_combo + 1).ToString();
            toShow.spriteName = "perfect";
            dgUIResultController.sInstance.RememberResult(dgDefine.RESULT_STRING_PERFECT, isFirst);
        }
		else if(GestureResult.kCritical == type)//显示的是CRITICAL
		{
			if (isPlaySound)
			{
				NGUITools.PlaySound(rsDataLib.sInstance.m_audioPerfect);
			}
			m_score.GetComponent<UILabel>().text = (dgUIComboController.sInstance.m_combo + 1).ToString();
			toShow.spriteName = "critical";
			dgUIResultController.sInstance.RememberResult(dgDefine.RESULT_STRING_CRITICAL, isFirst);
		}

        // Score is updated for every result including a miss; the life bar changes only in local
        // dance mode.
        dgUIScoreController.sInstance.addScore(type, beatType, isFirst);
        if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
        {
            dgUILifeBarController.sInstance.addLife(type, beatType);
        }

        if (GestureResult.kMiss != type)
        {
            // The label starts at 0.7, grows to 1.5 over 0.06, and scaleShowCombo then settles it
            // to 1 over 0.04.
            m_score.transform.localScale = Vector3.one * 0.7f;
            TweenScale toScale = TweenScale.Begin(m_score, .06f, Vector3.one * 1.5f);
            toScale.eventReceiver = gameObject;
            toScale.callWhenFinished = "scaleShowCombo";
    
            // NGUI sprite scale carries pixel size, so scales multiply the sprite's size: a 100x40
            // sprite starts at 105x42, peaks at 225x90 and settles at 150x60.
            Vector2 size = uUtils.getSpriteSize(toShow);
            toShow.transform.localScale = new Vector3(size.x, size.y, 1) * 1.5f * 0.7f;
            TweenScale toScaleShow = TweenScale.Begin(m_show, .06f, new Vector3(size.x, size.y, 1) * 1.5f * 1.5f);
            toScaleShow.eventReceiver = gameObject;
            toScaleShow.callWhenFinished = "scaleShowResult";

            // Slide and hold bursts appear only for the first result of the beat; tap and arrow
            // bursts appear every time; any other type gets none.
            GameObject boom = null;
            if (beatType == rsBeatController.Type.kTap)
            {
                boom = Instantiate(m_boomTap) as GameObject;
            }
            else if (beatType == rsBeatController.Type.kSlide && isFirst)
            {
                boom = Instantiate(m_boomSlide) as GameObject;
            }
            else if (beatType == rsBeatController.Type.kHold && isFirst)
            {
                boom = Instantiate(m_boomHold) as GameObject;
            }
            else if (beatType == rsBeatController.Type.kArrow)
            {
                boom = Instantiate(m_boomArrow) as GameObject;
                // Turns the burst to the arrow's angle, which requires the target to carry an
                // rsArrowController.
                boom.transform.localEulerAngles = new Vector3(0, 0, target.GetComponent<rsArrowController>().angleFromUp);
            }
            else if (beatType == rsBeatController.Type.kArrowNew)
            {
                boom = Instantiate(m_boomArrow) as GameObject;
                boom.transform.localEulerAngles = new Vector3(0, 0, target.GetComponent<rsArrowNewController>().angleFromUp);
            }
            if (null != boom)
            {
                // The burst shares the popup's parent and position, pushed 20 along z.
                boom.transform.parent = transform.parent;
                boom.transform.localScale = Vector3.one;
                boom.transform.localPosition = transform.localPosition + Vector3.forward * 20;
            }
        }
        else
        {
            // A miss skips the pop tween and goes straight to 1.5 times the sprite's pixel size.
            Vector2 size = uUtils.getSpriteSize(toShow);
            toShow.transform.localScale = new Vector3(size.x, size.y, 1) * 1.5f;
        }
        
        // Dancer and combo updates run only when a GameMain instance exists.
        if (null != GameMain.instance)
        {
            actionDancer(type);
            checkCombo(type);
        }
        
        // Removes this popup after DEFAULT_DESTROY_TIME unless a later show has already destroyed
        // it.
        Invoke("disappear", DEFAULT_DESTROY_TIME);
    }
    /// <summary>
    /// Tween finish callback bound by name in show, so renaming it silently stops the settle step.
    /// </summary>
    void scaleShowCombo()
    {
        TweenScale.Begin(m_score, .04f, Vector3.one);
    }

    /// <summary>
    /// Recomputes the sprite size so the settle target matches the sprite chosen in show.
    /// </summary>
    void scaleShowResult()
    {
        UISprite toScale = m_show.GetComponent<UISprite>();
        Vector2 size = uUtils.getSpriteSize(toScale);
        TweenScale.Begin(m_show, .04f, new Vector3(size.x, size.y, 1) * 1.5f);
    }

    /// <summary>
    /// Copies only x and y from the target, so the popup keeps its own depth.
    /// </summary>
    void Update()
    {
        if ( null != m_target )
        {
            Vector3 vec = transform.localPosition;
            vec.x = m_target.transform.localPosition.x;
            vec.y = m_target.transform.localPosition.y;
            transform.localPosition = vec;
		}
    }
    /// <summary>
    /// 结果显示 舞者的处理
    /// </summary>
    static void actionDancer(GestureResult type)
    {
        // Local dance finds the dancer by scene path; other modes use GameMain's local character.
        // A miss plays Failed, and anything else plays Success.
        dgDancerController toAction = null;
        if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
        {
           toAction = GameObject.Find("Game/Dancers/Character").GetComponent<dgDancerController>();
        }
        else
        {
            toAction = GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>();
        }
        if (GestureResult.kMiss == type)
        {
            toAction.Failed();
        }
        else
        {
            toAction.Success();
        }
    }
    /// <summary>
    /// 组合显示处理
    /// </summary>
    static void checkCombo(GestureResult type)
    {
        // A miss resets the combo; every other result adds one.
        if (GestureResult.kMiss == type)
        {
            dgUIComboController.sInstance.reset();
        }
        else
        {
            dgUIComboController.sInstance.addCombo();
        }
    }
    /// <summary>
    /// Invoked by name from show.
    /// </summary>
    void disappear()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Runs num times, treating each as a first perfect tap; zero or negative num does nothing. No
    /// popup, sound or burst is created.
    /// </summary>
    public static void AddCombo( int num )
    {
        for ( int i = 0; i < num; ++i )
        {
            dgUIResultController.sInstance.RememberResult(dgDefine.RESULT_STRING_PERFECT, true);
            dgUIScoreController.sInstance.addScore(GestureResult.kPerfect, rsBeatController.Type.kTap, true);
            if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
            {
                dgUILifeBarController.sInstance.addLife(GestureResult.kPerfect, rsBeatController.Type.kTap);
            }

            actionDancer(GestureResult.kPerfect);
            checkCombo(GestureResult.kPerfect);
        }
    }
}
