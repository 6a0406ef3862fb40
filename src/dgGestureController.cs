/*
 * Controls one on-screen gesture icon. setSprite picks the sprite and splits the gesture into up
 * to two required inputs, and checkDone strikes those inputs off as they arrive. While live,
 * Update reports a miss to dgGestureManager once the icon passes the bad-result distance, and the
 * manager's showResult then calls destroy. After destroy(false), Update fades and grows the icon
 * for 0.2 seconds and then destroys it.
 */
using UnityEngine;

public class dgGestureController : MonoBehaviour
{
		
	
	public GestureType m_type;
		
		
	/// <summary>
	/// The inputs still needed; kNone marks a slot that is done or unused. Double gestures fill
	/// both slots, so kArrowDoubleSeparate needs one left and one right arrow, in either order.
	/// </summary>
	private GestureType m_firstType;
	private GestureType m_secondType;	
	
	private bool m_isDestroy;	
	private float m_destoryTimer;
		
	public void setSprite (GestureType type)
	{
		m_type = type;
		UISprite t_sprite = this.GetComponent<UISprite>();
		
		switch (type) {
		case GestureType.kTap:				
				m_firstType		= GestureType.kTap;
				m_secondType	= GestureType.kNone;
				t_sprite.spriteName = "Tap Single";				
				break;
		case GestureType.kDoubleTap:
				m_firstType		= GestureType.kTap;
				m_secondType	= GestureType.kTap;
				t_sprite.spriteName = "Tap Double";
				break;
		case GestureType.kArrowUp:
				m_firstType		= GestureType.kArrowUp;
				m_secondType	= GestureType.kNone;
				t_sprite.spriteName = "Arrow Up";
				break;
		case GestureType.kArrowDown:
				m_firstType		= GestureType.kArrowDown;
				m_secondType	= GestureType.kNone;
				t_sprite.spriteName = "Arrow Down";
				break;
		case GestureType.kArrowLeft:
				m_firstType		= GestureType.kArrowLeft;
				m_secondType	= GestureType.kNone;
				t_sprite.spriteName = "Arrow Left";
				break;
		case GestureType.kArrowRight:
				m_firstType		= GestureType.kArrowRight;
				m_secondType	= GestureType.kNone;
				t_sprite.spriteName = "Arrow Right";
				break;
		case GestureType.kArrowUpLeft:
				m_firstType		= GestureType.kArrowUpLeft;
				m_secondType	= GestureType.kNone;
				t_sprite.spriteName = "Arrow UpLeft";
				break;
		case GestureType.kArrowUpRight:
				m_firstType		= GestureType.kArrowUpRight;
				m_secondType	= GestureType.kNone;
				t_sprite.spriteName = "Arrow UpRight";
				break;
		case GestureType.kArrowDownLeft:
			m_firstType		= GestureType.kArrowDownLeft;
			m_secondType	= GestureType.kNone;
			t_sprite.spriteName = "Arrow DownLeft";
			break;
		case GestureType.kArrowDownRight:
			m_firstType		= GestureType.kArrowDownRight;
			m_secondType	= GestureType.kNone;
			t_sprite.spriteName = "Arrow DownRight";
			break;
		case GestureType.kArrowDoubleUp:
			m_firstType		= GestureType.kArrowUp;
			m_secondType	= GestureType.kArrowUp;
			t_sprite.spriteName = "Arrow DoubleUp";
			break;
		case GestureType.kArrowDoubleDown:
			m_firstType		= GestureType.kArrowDown;
			m_secondType	= GestureType.kArrowDown;
			t_sprite.spriteName = "Arrow DoubleDown";
			break;
		case GestureType.kArrowDoubleSeparate:
			m_firstType		= GestureType.kArrowLeft;
			m_secondType	= GestureType.kArrowRight;
			t_sprite.spriteName = "Arrow DoubleSeparate";
			break;
		case GestureType.kArrowDoubleMerge:
			m_firstType		= GestureType.kArrowLeft;
			m_secondType	= GestureType.kArrowRight;
			t_sprite.spriteName = "Arrow DoubleMerge";
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// The fade lasts 0.2 seconds, and the icon grows by up to 40 percent over that time.
	/// </summary>
	private static float DESTROY_TIME = 0.2f;
	private static float DESTROY_SCALE = 0.4f;
		
		
	private void Update ()
	{
		if (m_isDestroy)
		{
			m_destoryTimer = m_destoryTimer + Time.deltaTime;
			if(m_destoryTimer > DESTROY_TIME)
			{
				Destroy(this.gameObject);
			}
			else
			{
				UISprite t_sprite = this.GetComponent<UISprite>();
				// At 0.1 s into the 0.2 s fade, alpha is 0.5 and the size factor is 1 + 0.4 × 0.5
				// = 1.2.
				t_sprite.alpha = (DESTROY_TIME - m_destoryTimer)/DESTROY_TIME;
								
				Vector2 t_spriteSize = uUtils.getSpriteSize(t_sprite)*(1f+DESTROY_SCALE*m_destoryTimer/DESTROY_TIME);
				
				transform.localScale = new Vector3(t_spriteSize.x,t_spriteSize.y,1f);
			}
			
		}
		else
		{
			// A miss makes showResult destroy the icon immediately, so this report is made only
			// once.
			if(transform.position.x>uUtils.local2World(dgDefine.GESTURE_RESULT_DISTANCE_BAD * dgDefine.GESTURE_SIZE))
			{
				dgGestureManager.sInstance.showResult(GestureResult.kMiss, this);
			}			
		}
		
	}
		
	public bool checkDone(GestureType gesType)
	{
		// An input that matches neither slot changes nothing. A double tap clears the first slot
		// on the first tap and the second slot on the next.
		if(gesType == m_firstType)
		{
			m_firstType = GestureType.kNone;
		}
		else if(gesType == m_secondType)
		{
			m_secondType = GestureType.kNone;
		}
		if(m_firstType == GestureType.kNone && m_secondType== GestureType.kNone)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public void destroy(bool immediate)
	{
		if(immediate)
		{
			Destroy(gameObject);
		}else{
			
			m_destoryTimer 		= 0;
			m_isDestroy			= true;
			// Reparenting to the grandparent detaches the fading icon from its section, so the
			// section's child searches no longer find it.
			transform.parent	= transform.parent.parent;
		}
	}
}
