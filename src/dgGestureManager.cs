/*
 * Runs the gesture lane every frame. It pulls due sections from dgGestureLibrary using the shared
 * timer, instantiates a section controller for each, and feeds raw touches to per-finger touch
 * tracks. getLastestGesture finds the icon nearest the target position for hit checks. showResult
 * applies a judged result: the section records it, the icon is destroyed (at once on a miss, faded
 * otherwise), the result sprite and score update, and the local dancer reacts. In rhythm mode the
 * combo grows only on a perfect.
 */
using UnityEngine;

using CFG = VP_ProtoCol;

public class dgGestureManager : MonoBehaviour
{	
	public dgSectionController m_prefab_section;
	
	private dgTouchTrack[] m_touchTracks;
	
	
	public static dgGestureManager sInstance = null;
	
	void Awake()
	{
		sInstance = this;
		
		// One track per finger ID; updateTouch skips touches whose ID is at or above
		// TOUCH_TRACK_MAX_COUNT.
		m_touchTracks = new dgTouchTrack[dgDefine.TOUCH_TRACK_MAX_COUNT];
		
		for(int i = 0;i < dgDefine.TOUCH_TRACK_MAX_COUNT;i++)
		{
			m_touchTracks[i] = new dgTouchTrack();
		}
		
	}
	
	void Update ()
	{
		// Due sections are spawned before the frame's touches are processed.
		updateTime();
		updateTouch();
	}
	
	private void updateTime()
	{
		float t_timer =  uTimer.instance.timer;
		dgSection t_section 	= dgGestureLibrary.getInstance().getSection(t_timer);
		if(t_section!=null)
		{
			this.createSection(t_section);
		}
	}
	

	private void updateTouch()
	{
		
		Touch[] temp_Touch = Input.touches;
		
		for( int i = 0 ;i < temp_Touch.Length;i++)
		{
		
		Touch bTouch =  temp_Touch[i];
		int fingerId = bTouch.fingerId;
		
		 if(fingerId >= dgDefine.TOUCH_TRACK_MAX_COUNT)
		 {
		 	continue;
		 }
		if(bTouch.phase == TouchPhase.Began)
		{
			m_touchTracks[fingerId].touchBegan(bTouch.position);
		}
		else if(bTouch.phase == TouchPhase.Moved)
		{
			m_touchTracks[fingerId].touchMove(bTouch.position);
		}
		else if(bTouch.phase == TouchPhase.Ended|| bTouch.phase == TouchPhase.Canceled)
		{
			// A cancelled touch closes its track the same way as a lifted one.
			m_touchTracks[fingerId].touchEnd(bTouch.position);
		}
		}
		
	}
	
	private void createSection(dgSection sec)
	{
		dgSectionController sectionController  = Instantiate(m_prefab_section) as dgSectionController;
		
		sectionController.initWithSection(sec,gStaticVarNew.instance.sDanceMode);
		
		sectionController.transform.parent = transform;
		sectionController.transform.localScale = Vector3.one;
		// Places the section (Screen.width + GESTURE_SIZE)/2 to the left of and Screen.height/2
		// below the manager's origin, adjusted by the disappear offsets.
		sectionController.transform.localPosition = new Vector3(dgDefine.SECTION_DISAPPEAR_OFFSET_X -(Screen.width+dgDefine.GESTURE_SIZE)/2,
											dgDefine.SECTION_DISAPPEAR_OFFSET_Y -  (Screen.height)/2,0);
	}
	  
	private void CreateRomanticPantarSection(dgSection sec)
	{
		
	}	
	   
	public dgGestureController getLastestGesture()
	{
		dgGestureController lastestGesture = null;
		// Across all sections, picks the icon whose world x is nearest the target x. It returns
		// that icon only if its x is greater than the target minus the bad-result distance, and
		// null otherwise.
		dgSectionController[] m_sectionCons  =base.gameObject.GetComponentsInChildren<dgSectionController>();
		float t_targetPosition = uUtils.local2World(dgDefine.GESTURE_TARGET_POS);
		foreach( dgSectionController t_section in m_sectionCons )
		{
			dgGestureController[] m_gestureContrList= t_section.GetComponentsInChildren<dgGestureController>();
			foreach(dgGestureController t_gesture in m_gestureContrList)
			{
				if(null == lastestGesture)
				{
					lastestGesture = t_gesture;
				}else if ( Mathf.Abs( t_gesture.transform.position.x-t_targetPosition)< Mathf.Abs(lastestGesture.transform.position.x - t_targetPosition) )
				{
					lastestGesture = t_gesture;
				}
			}
		}
		
		
		if(null!=lastestGesture)
		{
			if(lastestGesture.transform.position.x>uUtils.local2World(dgDefine.GESTURE_TARGET_POS-dgDefine.GESTURE_RESULT_DISTANCE_BAD*dgDefine.GESTURE_SIZE))
			{
				return lastestGesture;	
			}			
		}		
		
		return null;		
	}
	
	public void showResult(GestureResult gesResult, dgGestureController gesController)
	{
		// The icon must still be a direct child of its section, so the result is recorded here
		// before destroy(false) reparents it.
		dgSectionController gesSection = gesController.transform.parent.GetComponent<dgSectionController>();
		gesSection.addResult(gesResult);
		
		switch (gesResult) {
		case GestureResult.kGood:
			gesController.destroy(false);
			dgUIResultController.sInstance.setSprite(dgDefine.RESULT_STRING_GOOD);
			dgUIScoreController.sInstance.addScore(dgDefine.GESTURE_SCORE_GOOD);
			break;
		case GestureResult.kGreat:
			gesController.destroy(false);
			dgUIResultController.sInstance.setSprite(dgDefine.RESULT_STRING_GREAT);
			dgUIScoreController.sInstance.addScore(dgDefine.GESTURE_SCORE_GREAT);
			break;
		case GestureResult.kPerfect:
			gesController.destroy(false);
			dgUIResultController.sInstance.setSprite(dgDefine.RESULT_STRING_PERFECT);
			dgUIScoreController.sInstance.addScore(dgDefine.GESTURE_SCORE_PERFECT);
			break;
		case GestureResult.kMiss:
			gesController.destroy(true);
			dgUIResultController.sInstance.setSprite(dgDefine.RESULT_STRING_MISS);
			dgUIScoreController.sInstance.addScore(dgDefine.GESTURE_SCORE_MISS);
			break;
		default:
			break;
		}
		// Every result also triggers the local dancer's reaction: Failed on a miss and Success on
		// anything else.
		dgDancerController localPlayer = GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>();
		if(gesResult == GestureResult.kMiss)
		{
			localPlayer.Failed();
		}
		else
		{
			localPlayer.Success();
		}
		if(gStaticVarNew.instance.sDanceMode == DanceMode.kRhythm)
		{
			if(gesResult == GestureResult.kPerfect)
			{
				dgUIComboController.sInstance.addCombo();
			}else{
				dgUIComboController.sInstance.reset();	
			}
		}
	}

	
	
}
