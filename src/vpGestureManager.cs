/*
 * A scene singleton that ticks vpGestureLibrary every frame and builds section prompt objects from
 * a prefab when the library asks for them. It also routes player input to the right section and
 * turns a gesture result into score, UI and dancer reactions. Awake publishes the instance in
 * sInstance, which the library and the prompts use. For the romantic mode, SetRandomElement fills
 * a shared slot pool once per section. The self and partner sections then draw their centred index
 * arrays from that pool without overlap.
 */
using System;
using System.Collections;
using UnityEngine;

public class vpGestureManager : MonoBehaviour {
	public static vpGestureManager sInstance = null;
	
	private vpGameType m_gameType = vpGameType.kNormal;

	public vpSectionController m_prefab_sec;
	public vpTimeBarController m_timeBar;
	public vpBgController m_bgController;
	public int m_secIndex = 0;

    /// <summary>
    /// Subtracted from each drawn slot so the indices are centred on zero.
    /// </summary>
    private int halfNum;
    /// <summary>
    /// Slot numbers not yet drawn for the current section.
    /// </summary>
    private ArrayList randomArray = new ArrayList(); 

	void Awake(){
		// sInstance points to whichever manager woke last.
		sInstance = this;
		m_gameType = vpGameType.kNormal;
	}

	private void Update () {
		vpGestureLibrary.getInstance().update();
	}

	
	/// <summary>
	/// Unlike SetvpGameType, this setter does not update the background controller.
	/// </summary>
	public vpGameType gameType {
		get { return m_gameType; }
		set { m_gameType = value; }
	}
	
	public void SetvpGameType(vpGameType type)
	{
		m_gameType = type;
		m_bgController.setType(m_gameType);
	}

	public void createSection() {
		vpSection sec = vpGestureLibrary.getInstance().getSection();
		if (sec != null) {
			// Nothing is built when the current section has no gestures of its own.
			vpSectionController newSec = Instantiate(m_prefab_sec) as vpSectionController;
			newSec.transform.parent = transform;
            newSec.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			if (m_gameType == vpGameType.kNormal) {
				newSec.transform.localPosition = m_bgController.transform.localPosition;
			} else {
				// Non-normal sections start left of the background by (standard width + 55) / 2.
				newSec.transform.localPosition = m_bgController.transform.localPosition +
                    Vector3.left * (uAdjustScale.STANDARD_SCREEN_WIDTH + vpGestureController.SIZE) / 2;
			}
			newSec.initWithSection(sec, m_gameType);
		}
	}
    //生成浪漫模式的伙伴手势
    public void createRomanticPartnerSection()
    {
        vpSection sec = vpGestureLibrary.getInstance().getSection();

        if (sec != null)
        {
            vpSectionController newSec = Instantiate(m_prefab_sec) as vpSectionController;
            newSec.transform.parent = transform;
            newSec.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            // checkPartnerGesture looks for this flag when routing partner input.
            newSec.m_isPartnerSection = true;
            if (m_gameType == vpGameType.kNormal)
            {
                newSec.transform.localPosition = m_bgController.transform.localPosition;
            }

            //创建随机编号数组
            ArrayList indexs = new ArrayList();
            // When sex is 1 the partner side takes the m_gesList count; when it is 0 the self side
            // does. For any other value, both sides draw partner list counts.
            if (GameMain.instance.GetLocalRoleData().sex == 1)
            {
                GetRandomIndexArray(sec.m_gesList.Count, ref indexs);
            }
            else
            {
                GetRandomIndexArray(sec.m_partnerGesList.Count, ref indexs);
            }

            newSec.initRomantinPartnerSection(sec, indexs);
        }
    }

    //生成浪漫模式自己的手势
    public void createRomanticSelfSection()
    {
        vpSection sec = vpGestureLibrary.getInstance().getSection();

        if (sec != null)
        {
            vpSectionController newSec = Instantiate(m_prefab_sec) as vpSectionController;
            newSec.transform.parent = transform;
            newSec.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            if (m_gameType == vpGameType.kNormal)
            {
                newSec.transform.localPosition = m_bgController.transform.localPosition;
            }

            //创建随机编号数组
            ArrayList indexs = new ArrayList();
            if (GameMain.instance.GetLocalRoleData().sex == 0)
            {
                GetRandomIndexArray(sec.m_gesList.Count, ref indexs);
            }
            else
            {
                GetRandomIndexArray(sec.m_partnerGesList.Count, ref indexs);
            }

            newSec.initRomanitcSelfSection(sec, indexs);
        }
    }
	
	public void checkGesture(vpGesType type) {
		float minTime = 999999;
		vpSectionController selectedSec = null; 
		// Both self and partner sections take part here. The section with the smallest start time
		// wins, and ties keep the first one found.
		vpSectionController[] secs = this.GetComponentsInChildren<vpSectionController>();
		foreach (vpSectionController sec in secs) {
			if (sec.m_startTime < minTime) {
				minTime = sec.m_startTime;
				selectedSec = sec;
			}
		}
		
		if (null != selectedSec) {
			selectedSec.checkGesture(type);
		}
	}
	
	//检查伙伴手势是否正确
	public void checkPartnerGesture(vpGesType type)
	{
		
		vpSectionController selectedSec = null; 
		// The last partner section found in child order is the one checked.
		vpSectionController[] secs = this.GetComponentsInChildren<vpSectionController>();
		foreach (vpSectionController sec in secs) {
            if (sec.m_isPartnerSection == false)
            {
                continue;
            }
            selectedSec = sec;
		}

        if (null != selectedSec)
        {
            selectedSec.CheckRomanticGesture(type);
        }
	}

    public void showResult(GestureResult gesResult)
    {
       
        // Result values not listed leave score and sprite unchanged.
        switch (gesResult)
        {
            case GestureResult.kGood:
                
                dgUIResultController.sInstance.setSprite(dgDefine.RESULT_STRING_GOOD);
                dgUIScoreController.sInstance.addScore(dgDefine.GESTURE_SCORE_GOOD);
                
                break;
            case GestureResult.kGreat:
                dgUIResultController.sInstance.setSprite(dgDefine.RESULT_STRING_GREAT);
                dgUIScoreController.sInstance.addScore(dgDefine.GESTURE_SCORE_GREAT);
                    break;
            case GestureResult.kPerfect:
                    dgUIResultController.sInstance.setSprite(dgDefine.RESULT_STRING_PERFECT);
                    dgUIScoreController.sInstance.addScore(dgDefine.GESTURE_SCORE_PERFECT);
                    break;
                case GestureResult.kMiss:
                    dgUIResultController.sInstance.setSprite(dgDefine.RESULT_STRING_MISS);
                    dgUIScoreController.sInstance.addScore(dgDefine.GESTURE_SCORE_MISS);
                    break;
                default:
                    break;
            }

        dgDancerController dancer = null;

        if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
        {
            // Local dance finds the dancer by scene path; otherwise the networked local character
            // object is used.
            dancer = GameObject.Find("Game/Dancers/Character").GetComponent<dgDancerController>();
        }
        else {
            dancer = GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>();
        }
            // Every result other than kMiss counts as a success for the dancer.
            if (gesResult == GestureResult.kMiss)
            {
                dancer.Failed();
            }
            else
            {
                dancer.Success();
            }

            // Normal mode only builds the prefab chain on perfect results; special mode only
            // builds the combo on perfect results. Anything less resets them.
            if (m_gameType == vpGameType.kNormal)
            {
                if (gesResult == GestureResult.kPerfect)
                {
                    dgUIPrefabController.sInstance.AddPrefab();
                }
                else
                {
                    dgUIPrefabController.sInstance.Reset();
                }
            }
	        else if (m_gameType == vpGameType.kSpecial) {
                if (gesResult == GestureResult.kPerfect)
                {
                    dgUIComboController.sInstance.addCombo();
	            }
	            else {
                    dgUIComboController.sInstance.reset();
	            }
	        }
    }

    /// <summary>
    /// Fills the pool with one slot per gesture of both players; it must run once per section
    /// before the index arrays are drawn.
    /// </summary>
    public void SetRandomElement() {

        vpSection sec = vpGestureLibrary.getInstance().getSection();

        if (sec == null) {
            return;
        }

        // For example, 3 own and 2 partner gestures give slots 0 to 4.
        int total = sec.m_gesList.Count + sec.m_partnerGesList.Count;

        randomArray.Clear();
        for (int i = 0; i < total; i++) {
            randomArray.Add(i);
        }

        // Half the slots, rounded up: 5 gestures give 3.
        halfNum = Mathf.CeilToInt(total/2f);
    }

    private int GetCreateIndex() {
           
        if (randomArray.Count == 0) {
            return -1;
        }

        // Draws without replacement, so each slot is returned at most once per refill.
        int random = UnityEngine.Random.Range(0, randomArray.Count);

        int real = (int)randomArray[random];
        
        randomArray.RemoveAt(random);

        return real;
    }

    /// <summary>
    /// Each draw is shifted by halfNum: with 5 slots and halfNum 3 the values are −3 to 1. An empty
    /// pool gives −1 − 3 = −4.
    /// </summary>
    private void GetRandomIndexArray(int indexNum,ref ArrayList indexList) {
        for (int i = indexNum; i > 0; i--) {
            int curIndex = GetCreateIndex();
            curIndex = curIndex - halfNum;
            indexList.Add(curIndex);
        }
    }
}
