/*
 * Sets up and reports one beat. init places the halo, the target, the next-beat arrow and, for
 * paired beats, a connecting line. showResult turns a grade into a spawned rsResultController, a
 * sound and tutorial progress, and on a miss it grays out or removes the beat. Start moves the
 * beat to the shared z depth and sprite depth, and Update hides the connecting line once the
 * linked beat is gone. The arrow and ring controllers call showResult, passing their own objects
 * as target.
 */
using UnityEngine;

public class rsBeatController : MonoBehaviour {

	/// <summary>
	/// kNone is 0 and kCount follows the last real type, so kCount equals the number of values
	/// before it.
	/// </summary>
	public enum Type {
		kNone = 0,
		kTap,
		kHold,
		kSlide,
		kArrow,
        kArrowNew,
		kCount
	};
    public Type m_type;
    public rsResultController m_prefab_result;
	public rsRingController m_ring;
	public Transform m_target;
	public Transform m_nextArrow;
	public Transform m_halo;
	public Transform m_doubleLine;
	public UISprite m_tutorialSprite;
	public GameObject m_tutorialArrowGO;
	/// <summary>
	/// Set by code, not the inspector; successful double-tap hits get their own sound in
	/// showResult.
	/// </summary>
	[HideInInspector]
	public bool m_isDoubleTap;
	[HideInInspector]
	public rsBeatController m_linkedBeat;

	public static int	sNumOfTranslateToCriticle = 0;
	public static int	sContinuousPerfectCount = 0;

	void Start () {
		Vector3 pos = transform.localPosition;
		pos.z = rsDataLib.sInstance.zDepth;
		transform.localPosition = pos;

		// Every child sprite's depth is raised by the shared beatDepth offset.
		int beatDepth = rsDataLib.sInstance.beatDepth;
		UISprite[] flashes = GetComponentsInChildren<UISprite>();
		foreach(UISprite flash in flashes)
		{
			flash.depth += beatDepth;
		}

		if(null == m_linkedBeat)
		{
			// Update only watches a linked beat, so a beat without one stops updating at once.
			enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Unity's null check also catches a destroyed linked beat, and a target with no sprite
		// left counts as gone too.
		if(null == m_linkedBeat 
		   || null == m_linkedBeat.m_target.GetComponentInChildren<UISprite>())
		{
			if(null != m_doubleLine)
			{
				enabled = false;
				m_doubleLine.localPosition = Vector3.up * 10000;
			}
		}
	}

	void initTutorial(Vector3 pos) {
		if(rsTutorial.ShowTutorial(m_type))
		{
			m_tutorialSprite.enabled = true;
			m_tutorialSprite.spriteName = rsTutorial.ReadyString(m_type);

			// The label goes 120 units above a target whose y is positive and 120 below otherwise.
			if(m_target.localPosition.y > 0)
			{
				m_tutorialSprite.transform.localPosition = pos + Vector3.up * 120 + Vector3.back * 100;
			}	
			else
			{
				m_tutorialSprite.transform.localPosition = pos + Vector3.down * 120 + Vector3.back * 100;
			}
			
			if(null != m_tutorialArrowGO)
			{
				m_tutorialArrowGO.transform.localPosition = m_tutorialSprite.transform.localPosition + Vector3.right * 100;
			}
		}
		else
		{
			m_tutorialSprite.enabled = false;
		}
	}

	public void init(Vector3 pos, Vector3 nextPos, rsBeatController linkedBeat) {
		m_halo.localPosition = pos;

		m_target.localPosition = pos;

		initTutorial(m_target.localPosition);


        // kArrowNew beats skip the next-beat arrow.
        if( m_type != Type.kArrowNew )
        {
    		if(pos != nextPos) {
    			m_nextArrow.localPosition = pos;

    			// Same angle convention as the arrow controllers: leftward keeps the angle,
    			// rightward becomes 360 minus it.
    			float angle =  Vector3.Angle(nextPos - pos, Vector3.up);
    			if((nextPos - pos).x < 0) {
    				m_nextArrow.localEulerAngles = new Vector3(0, 0, angle);
    			} else {
    				m_nextArrow.localEulerAngles = new Vector3(0, 0, 360f - angle);
    			}
    		} else {
    			// pos equal to nextPos leaves no direction, so the arrow is parked off screen.
    			m_nextArrow.localPosition = Vector3.up * 10000;
    		}
        }

		m_linkedBeat = linkedBeat;
		if(null != m_linkedBeat)
		{
			m_doubleLine.localPosition = pos;
			Vector3 scale = m_doubleLine.GetComponentInChildren<UISlicedSprite>().transform.localScale;
			// The line length is the distance between the targets minus 148, so targets 400 apart
			// give an x scale of 252. It reads the linked target's current position, so that
			// beat's init must run first.
			scale.x = Vector3.Distance(pos, m_linkedBeat.m_target.localPosition)- 148;
			m_doubleLine.GetComponentInChildren<UISlicedSprite>().transform.localScale = scale;

			// Measured from the right; a linked target lower down gets 360 minus the angle, so one
			// straight below gives 270.
			float angle =  Vector3.Angle(linkedBeat.m_target.localPosition - pos, Vector3.right);
			if(linkedBeat.m_target.localPosition.y - pos.y > 0) {
				m_doubleLine.localEulerAngles = new Vector3(0, 0, angle);
			} else {
				m_doubleLine.localEulerAngles = new Vector3(0, 0, 360f - angle);
			}
		}
		else
		{
			m_doubleLine.localPosition = Vector3.up * 10000;
		}
	}

	public void showResult(GestureResult type, GameObject target=null, bool isDisableCollider=true, bool isPlaySound = true, bool isFirst=true) 
	{
		// Random.Range with ints never returns 100, so values 0 to 9 give a 10 percent chance of
		// upgrading a perfect tap to critical.
		if(type == GestureResult.kPerfect && m_type == Type.kTap && Random.Range(0, 100) < 10)
		{
			type = GestureResult.kCritical;
		}

		if(isDisableCollider) {
			// Disabling the colliders keeps the target from being hit again.
			Collider[] colliders = m_target.GetComponentsInChildren<Collider>();
			foreach(Collider collider in colliders)
			{
				collider.enabled = false;
			}
		}

		if(null != m_ring)
		{
			m_ring.isPressed = true;
		}

		rsResultController result = Instantiate(m_prefab_result) as rsResultController;
		result.transform.parent = transform.parent;
		result.transform.localScale = Vector3.one;
		result.transform.localPosition = new Vector3(m_target.localPosition.x, m_target.localPosition.y, -50);
		// Successful arrow and double-tap hits play their own clip below, so the result is told
		// not to play its sound.
		if ( GestureResult.kMiss != type &&
		    ((Type.kArrow == m_type) || (Type.kArrowNew == m_type) || ((Type.kTap == m_type) && m_isDoubleTap)))
		{
			result.show (type, m_type, target, false, isFirst, m_isDoubleTap);
			if (Type.kArrow == m_type || (Type.kArrowNew == m_type)) {
				NGUITools.PlaySound(rsDataLib.sInstance.m_audioArrow);
			} else if(Type.kTap == m_type) { 
				NGUITools.PlaySound(rsDataLib.sInstance.m_audioBitap);
			}
		} 
		else
		{
			result.show (type, m_type, target, isPlaySound, isFirst, m_isDoubleTap);
		}

		if(GestureResult.kMiss  == type)
		{
			m_tutorialSprite.enabled = false;

			rsTutorial.Failed(m_type);
		
			// Hold and slide targets stay and turn gray; tap and arrow beats are destroyed.
			if(Type.kHold  == m_type)
			{
				m_target.GetComponent<rsHoldController>().showGray();
			}
			else if(Type.kSlide == m_type)
			{
				m_target.GetComponent<rsSlideController>().showGray();
			}
            else if ((Type.kTap == m_type) || (Type.kArrow == m_type) || (Type.kArrowNew == m_type))
            {
                Destroy(gameObject);
            }
		}
		else
		{
			// Only the first report for a beat counts as a tutorial success.
			if(isFirst)
			{
				rsTutorial.Success(m_type);
			}
		}
	}
}
