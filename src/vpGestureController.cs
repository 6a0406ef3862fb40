/*
 * Drives one on-screen arrow prompt through a timed state machine. After a start delay the prompt
 * grows to its sprite size, then waits in kActived to be matched. Other code then moves it through
 * its exit states: it either shrinks away, or swells and fades before destroying itself. init or
 * initRomantic must run before the first Update, because Update relies on the sprite, size and
 * speed they set. checkSelected is the match point called from outside, and the state setter lets
 * callers force kDisappear or kFadeout. In the special game type, an active prompt past a screen
 * threshold counts once as a miss and then slides right under a new container object.
 */
using System;
using UnityEngine;

public class vpGestureController : MonoBehaviour {
	public enum State{
		kReady,
		kAppear,
		kActived,
		kDisappear,
		kSelected,
		kFadeout,
	};

	/// <summary>
	/// vpGestureManager uses this width to push special-mode sections to the left by half of
	/// (standard width + SIZE).
	/// </summary>
	public static float SIZE = 55;
	
	public static float OFFSET_TIME = 0.1f;
	/// <summary>
	/// Seconds to grow from zero scale to full size; speed is size divided by this, so a 55-unit
	/// sprite grows at 550 units per second.
	/// </summary>
	public static float APPEAR_TIME = 0.1f;

	//选中之后的音效
	public AudioClip m_selectedAudio;

	/// <summary>
	/// The section this prompt was under when it started sliding away; UpdatePosition copies its
	/// position and scale into m_targetObj.
	/// </summary>
	GameObject m_dummObj;
	GameObject m_targetObj;
	/// <summary>
	/// Keeps the miss report and the section index advance to a single time per prompt.
	/// </summary>
	bool m_dummMove = false;
	float m_moveSpeed;

	vpGesType m_type;
	State m_state;
	Vector2 m_size = Vector2.zero;
	Vector3 m_speed = Vector3.zero;
	float m_readyTimer;
	UISprite m_sprite;

	/// <summary>
	/// m_state is not set here, so a new prompt starts in kReady (enum value 0) and waits
	/// offsetTime before growing from its current localScale.
	/// </summary>
	public void init(vpGesType gesType, float offsetTime) {
		m_readyTimer = offsetTime;
		
		m_sprite = GetComponent<UISprite>();
		m_size = uUtils.getSpriteSize(m_sprite);
		m_speed = new Vector3(m_size.x/APPEAR_TIME, m_size.y/APPEAR_TIME, 0);

		m_type = gesType;

		// Gesture types the switch does not list keep whatever sprite name the prefab already had.
		initNormalTexture(gesType);
	}

	//浪漫模式的初始化
	public void initRomantic(vpGesType gesType, float offsetTime) {
		m_readyTimer = offsetTime;
		
		m_sprite = GetComponent<UISprite>();
		m_size = uUtils.getSpriteSize(m_sprite);
		m_speed = new Vector3(m_size.x/APPEAR_TIME, m_size.y/APPEAR_TIME, 0);
		
		m_type = gesType;

		initRomanticTexture(gesType);
	}

	void initRomanticTexture(vpGesType gesType) {
		switch (gesType) {
		case vpGesType.kUp:
			m_sprite.spriteName = "upRomantic";
			break;
		case vpGesType.kDown:
			m_sprite.spriteName = "downRomantic";
			break;
		case vpGesType.kLeft:
			m_sprite.spriteName = "leftRomantic";
			break;
		case vpGesType.kRight:
			m_sprite.spriteName = "rightRomantic";
			break;
		case vpGesType.kSumbit:
			m_sprite.spriteName = "finalRomantic";
			break;
		default:
			break;
		}
	}
	void initNormalTexture(vpGesType gesType) {
		switch (gesType) {
		case vpGesType.kUp:
			m_sprite.spriteName = "up";
			break;
		case vpGesType.kDown:
			m_sprite.spriteName = "down";
			break;
		case vpGesType.kLeft:
			m_sprite.spriteName = "left";
			break;
		case vpGesType.kRight:
			m_sprite.spriteName = "right";
			break;
		case vpGesType.kSumbit:
			m_sprite.spriteName = "final";
			break;
		default:
			break;
		}
	}

	void Update () {
		switch (m_state) {
		case State.kReady:
			m_readyTimer -= Time.deltaTime;
			// The test is strictly below zero, so even an offset of 0 spends one frame in kReady.
			if (m_readyTimer < 0) {
				m_state = State.kAppear;
			}
			break;
		case State.kAppear:
			transform.localScale += Time.deltaTime * m_speed;
			// Whichever axis reaches full size first ends the growth, and the scale snaps to
			// m_size to drop any overshoot from a long frame; the Vector2 converts with z = 0.
			if (transform.localScale.x >= m_size.x || transform.localScale.y >= m_size.y) {
				m_state = State.kActived;
				transform.localScale = m_size;
			}
			break;
		case State.kActived:
			if (vpGestureManager.sInstance.gameType == vpGameType.kSpecial) {
                // The threshold is 18% of the standard screen width, scaled and converted to world
                // units, compared against the prompt's world x.
                if (transform.position.x > uUtils.local2World(uAdjustScale.scaleValue(uAdjustScale.STANDARD_SCREEN_WIDTH)) * 0.18f) {
                    if (transform.parent != null && !m_dummMove) {
						m_dummMove = true;
						m_dummObj = transform.parent.gameObject;
						// The slide speed is copied from the section once, at the moment of the
						// miss, so later changes to the section do not affect it.
						m_moveSpeed = transform.parent.GetComponent<vpSectionController>().m_moveSpeed;
						transform.parent.GetComponent<vpSectionController>().m_gesIndex++;
						vpGestureManager.sInstance.showResult(GestureResult.kMiss);
					}
					UpdatePosition();
				}
			}
			break;
		case State.kDisappear:			
			// Shrinks at the same rate it grew and is destroyed as soon as either axis reaches
			// zero.
			transform.localScale -= Time.deltaTime * m_speed;
			if (transform.localScale.x <= 0 || transform.localScale.y <= 0) {
				Destroy(gameObject);
			}
			break;
		case State.kSelected:
			break;
		case State.kFadeout:
			transform.localScale += Time.deltaTime * m_speed;
			Color color = m_sprite.color;
			// Alpha halves every frame rather than per second, so after 5 frames it is 1/32 of the
			// start, regardless of frame rate.
			color.a /= 2;
			m_sprite.color = color;
			// Growing from m_size to twice m_size at size/APPEAR_TIME per second takes about 0.1
			// s. Before destroying itself, the prompt advances its parent section's gesture index,
			// so the parent must still be a vpSectionController.
			if (transform.localScale.x >= m_size.x*2 || transform.localScale.y >= m_size.y*2) {
				transform.parent.GetComponent<vpSectionController>().m_gesIndex++;
				Destroy(gameObject);
			}
			break;

		default:
			break;
		}
	}
	
	public bool checkSelected(vpGesType type) {
		// Only an active prompt of the same type matches; any other state or type returns false
		// and changes nothing.
		if (m_state == State.kActived && m_type == type) {

            
			NGUITools.PlaySound(m_selectedAudio);

			m_state = State.kSelected;
			// Appends a suffix to the current sprite name, so the atlas needs a matching
			// "_selected" sprite for each name.
			m_sprite.spriteName += "_selected";

			if (m_type == vpGesType.kSumbit) {
				ScoreConfig.strKeyName = "SpaceKey";
			}
			else {
				ScoreConfig.strKeyName = "DirectionKey";
			}
			return true;
		}
		return false;
	}
	
	public State state {
		get { return m_state; }
		set { m_state = value; }
	}
	
	public vpGesType Type {
		get { return m_type; }
	}
	
	/// <summary>
	/// On its first call, UpdatePosition builds a container at the old section's x and z, at the
	/// outline height, and moves the prompt into it. Afterwards it moves the prompt right in local
	/// units each frame. Destroying the container once x passes Screen.width also removes the
	/// prompt as its child.
	/// </summary>
	void UpdatePosition()
	{
		if (null == m_targetObj) {
			m_targetObj = new GameObject();
			m_targetObj.transform.parent = m_dummObj.transform.parent;
			m_targetObj.transform.localPosition = new Vector3(m_dummObj.transform.localPosition.x, vpBgController.TRAGET_OUTLINE, m_dummObj.transform.localPosition.z);
			m_targetObj.transform.localScale = m_dummObj.transform.localScale;
			gameObject.transform.parent = m_targetObj.transform;
		}
		transform.localPosition += Vector3.right * m_moveSpeed * Time.deltaTime;
		if (transform.localPosition.x > Screen.width) {
			Destroy(m_targetObj);
		}
	}
	
}
