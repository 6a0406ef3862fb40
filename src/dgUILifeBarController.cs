/*
 * Tracks the player's life during a song and draws it as a scaled bar with a spark at its end, a
 * flashing frame when low, and three star sprites. Awake loads the thresholds from config, then
 * sets the starting life; in push-map stages it also takes the starting life and rates from the
 * stage. Gameplay calls addLife for each judged beat. Update drains life once per second in
 * push-map stages. Both paths end the game when life falls below PUSH_MAP_MIN_LIFE, and then call
 * updateRender. Other panels read life, getStar and percent, and PUSH_MAP_MIN_LIFE, to choose the
 * ending.
 */
using UnityEngine;
using System.Globalization;

public class dgUILifeBarController : MonoBehaviour
{
	public UISlicedSprite m_lifeFrame;
	public UITiledSprite m_lifeBar;
	public UISprite m_starLeft;
	public UISprite m_starMid;
	public UISprite m_starRight;

	public ParticleSystem m_prefab_flashParticle;
	public static dgUILifeBarController sInstance;
	
	private bool m_isGameOver;
	private float m_life; // 当前生命值
	[HideInInspector]
	public float PUSH_MAP_MIN_LIFE = 26; // 推图最小生命值
	private float MAX_LIFE = 130;
	private float MIDDLE_LIFE = 80;
	private float MIN_LIFE = 30;
	
	private float VALUE_M = 20; // great定义(I)
	private float VALUE_N = 80; // good定义(I)
	
	private float CRITICAL = 5; // 重击的加血...
	
	private float SLIDE_RATIO = 0.9f; // 滑动效率
	private float HOLD_RATIO = 0.9f; // 按压效率
	
	/// <summary>
	/// Multipliers applied to positive and negative life changes respectively; they stay 1 except
	/// in push-map stages.
	/// </summary>
	private float m_increaseRate = 1;
	private float m_decreaseRate = 1;

	private float m_lifeBarLength; // 血条长度
	public static float FLASH_TIMER = 0.25f; // 危险(生命值低于MIN_LIFE)状态闪烁时间间隔
	private float m_flashTimer = 0; // 闪烁计时
	private float m_weakenTimer = 0; // 推图体力减弱计时器
	
	// 火花
	private ParticleSystem m_flashParticle;
	
	void loadConfig()
	{
		// Entry 36 must hold at least nine ';'-separated numbers in the field order below; empty
		// entries are dropped first, so ";;" does not shift the indices. Fewer entries throw
		// IndexOutOfRangeException, and a non-number throws FormatException. InvariantCulture
		// makes '.' the decimal mark on any device locale.
		string lifeConfig = GameDefine.GetGameDefine(36);  // 配置生命值参数
		string[] lifeValueList = lifeConfig.Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
		MAX_LIFE = float.Parse(lifeValueList[0], CultureInfo.InvariantCulture);
		MIDDLE_LIFE = float.Parse(lifeValueList[1], CultureInfo.InvariantCulture);
		MIN_LIFE = float.Parse(lifeValueList[2], CultureInfo.InvariantCulture);
		PUSH_MAP_MIN_LIFE = float.Parse(lifeValueList[3], CultureInfo.InvariantCulture);
		VALUE_M = float.Parse(lifeValueList[4], CultureInfo.InvariantCulture);
		VALUE_N = float.Parse(lifeValueList[5], CultureInfo.InvariantCulture);
		CRITICAL = float.Parse(lifeValueList[6], CultureInfo.InvariantCulture);
		SLIDE_RATIO = float.Parse(lifeValueList[7], CultureInfo.InvariantCulture);
		HOLD_RATIO = float.Parse(lifeValueList[8], CultureInfo.InvariantCulture);
	}

	void Awake()
	{
		sInstance = this;
		loadConfig();
		
		// Life must be set after loadConfig so the configured middle value is used.
		m_life = MIDDLE_LIFE;
		// Full bar length is measured once here; updateRender scales the bar against this value.
		m_lifeBarLength = uUtils.getSpriteSize(m_lifeBar).x;
		
		
		if (dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
		{
			// In network mode the whole bar is hidden and the spark is never created, so this
			// method returns before any render.
			gameObject.SetActiveRecursively(false);
			return;
		}
		else
		{
			m_flashParticle = Instantiate(m_prefab_flashParticle) as ParticleSystem;
			m_flashParticle.transform.parent = transform;
			m_flashParticle.transform.localPosition = Vector3.zero;
			m_flashParticle.transform.localScale = Vector3.one;
			m_flashParticle.Stop();
			
			if (dgDefine.IsPushMap)
			{
				m_life = dgDefine.PushMapStage.m_originLife;
				m_increaseRate = dgDefine.PushMapStage.m_lifeIncreaseRate;
				m_decreaseRate = dgDefine.PushMapStage.m_lifeDecreaseRate;
				// 把星星移到开始处 (屏幕外面)
				m_starLeft.transform.localPosition = Vector3.left*50;
				m_starRight.transform.localPosition = Vector3.right*50;
			}
			
			// Draws the starting life immediately instead of waiting for the first addLife.
			updateRender();
		}
	}
	
	
	void Update()
	{
		// 闪烁
		if (m_life < MIN_LIFE)
		{
			// While life is below MIN_LIFE the frame swaps between the two sprites every
			// FLASH_TIMER seconds (0.25 s by default). Once life recovers, the branch below puts
			// back the normal frame.
			m_flashTimer += Time.deltaTime;
			if (m_flashTimer > FLASH_TIMER)
			{
				m_flashTimer = 0;
				if (m_lifeFrame.spriteName.Equals("LifeFrameFlash"))
				{
					m_lifeFrame.spriteName = "LifeFrame";
				}
				else
				{
					m_lifeFrame.spriteName = "LifeFrameFlash";
				}
			}
		}
		else if (m_lifeFrame.spriteName.Equals("LifeFrameFlash"))
		{
			m_lifeFrame.spriteName = "LifeFrame";
		}
		
		// 推图减弱
		if (dgDefine.IsPushMap)
		{
			m_weakenTimer += Time.deltaTime;
			if (m_weakenTimer >= 1)
			{
				// The timer is reset to zero rather than reduced by 1, so any fraction past the
				// second is dropped.
				m_weakenTimer = 0;
				
				m_life -= dgDefine.PushMapStage.m_weakenPerSecond;
				if (m_life < PUSH_MAP_MIN_LIFE)
				{
					// gameOver disables this component, so Update stops running and addLife
					// ignores further calls.
					gameOver();
					vpEventController.sInstance.addEvent(vpEventType.kGameOver); // 影响时间轴等...
					rsDataLib.sInstance.enabled = false;
				}
				updateRender();
			}
		}
	}
	
	// 计算当前星级。
	public int getStar()
	{
		// Three stars only when life is at the cap; addLife clamps to MAX_LIFE exactly, so a full
		// bar reaches this value. Below the cap, the stars follow the MIDDLE_LIFE and MIN_LIFE
		// thresholds.
		if (Mathf.Approximately(m_life, MAX_LIFE))
		{
			return 3;
		}
		else if (m_life >= MIDDLE_LIFE)
		{
			return 2;
		}
		else if (m_life >= MIN_LIFE)
		{
			return 1;
		}
		return 0;
	}
	
	// 加血扣血..
	public void addLife(GestureResult type, rsBeatController.Type beatType)
	{
		if (m_isGameOver)
		{
			return;
		}
		
		if (type == GestureResult.kMiss)
		{
			// Miss penalty grows with song difficulty: at difficulty 3 it is 5.5 + 1.5 = 7, scaled
			// by the decrease rate. Only this branch clamps life at zero.
			float lifeMinus = 5.5f + 0.5f*gStaticVarNew.instance.sMusicDifficult; // miss机制修改
						
			m_life -= lifeMinus*m_decreaseRate;
			if (m_life < 0)
			{
				m_life = 0;
			}
			m_flashParticle.Stop();
		}
		else
		{
			float lifeAdd;
			if (type == GestureResult.kCritical)
			{
				lifeAdd = CRITICAL;
			}
			else
			{
				// Base gain falls with difficulty, e.g. 1.06 - 0.18 = 0.88 at difficulty 3.
				// Judgement types not matched below keep this base value.
				lifeAdd = 1.06f - 0.06f*gStaticVarNew.instance.sMusicDifficult;
				
				// 如果是Great/Good，且combo数大于VALUE_M/VALUE_N，则每一次的加血效果边长..
				if (type == GestureResult.kPerfect)
				{
                    // Perfect gain scales with combo and is capped at 1. At base 0.88 with combo
                    // 10: 0.88 * 10/20 = 0.44.
                    lifeAdd *= dgUIComboController.sInstance.m_combo / 20f;
					lifeAdd = lifeAdd < 1 ? lifeAdd : 1;
				}
				else if (type == GestureResult.kGreat)
				{
					// With combo below VALUE_M the factor is negative: combo 10 and VALUE_M 20
					// give (10-20)/20 = -0.5, so a Great then costs life. It is capped at 0.5
					// above.
					lifeAdd *= (dgUIComboController.sInstance.m_combo - VALUE_M)/20;
					lifeAdd = lifeAdd < 0.5f ? lifeAdd : 0.5f;
				}
				else if (type == GestureResult.kGood)
				{
					// Same rule as Great, with threshold VALUE_N and a cap of 0.2.
					lifeAdd *= (dgUIComboController.sInstance.m_combo - VALUE_N)/20;
					lifeAdd = lifeAdd < 0.2f ? lifeAdd : 0.2f;
				}
			}
			
			// Negative gains from low combos are scaled by the decrease rate, not the increase
			// rate.
			if (lifeAdd > 0)
			{
				lifeAdd *= m_increaseRate;
			}
			else
			{
				lifeAdd *= m_decreaseRate;
			}
		
			// 长键和滑动相对正常的键来说比较难，所以有额外的加血路径..
			if (beatType == rsBeatController.Type.kSlide)
			{
				lifeAdd *= SLIDE_RATIO;
			}
			else if (beatType == rsBeatController.Type.kHold)
			{
				lifeAdd *= HOLD_RATIO;
			}
			m_life += lifeAdd;

			if (m_life > MAX_LIFE)
			{
				m_life = MAX_LIFE;
			}
			else
			{
				// The spark replays only when life actually rose below the cap; a clamped gain
				// shows no spark.
				m_flashParticle.Stop();
				m_flashParticle.Play();
			}
		}
		
		
		// 推图失败
		if (dgDefine.IsPushMap && m_life < PUSH_MAP_MIN_LIFE)
		{
			gameOver();
			if (dgDefine.IsPushMap)
			{
				vpEventController.sInstance.addEvent(vpEventType.kGameOver); // 影响时间轴等...
				rsDataLib.sInstance.enabled = false;
			}
		}
		
		updateRender();
	}
	
	private void updateRender()
	{
		Vector3 ls = m_lifeBar.transform.localScale;
		if (m_life > MIN_LIFE)
		{
			// Maps life from MIN_LIFE..MAX_LIFE onto 0..bar length. With the defaults 30/130 and
			// life 80: (80-30)/100 = 0.5 of the length.
			ls.x = (m_life - MIN_LIFE)/(MAX_LIFE - MIN_LIFE)*m_lifeBarLength;
		}
		else
		{
			// A tiny non-zero width at or below MIN_LIFE.
			ls.x = 0.01f;
		}
		TweenScale.Begin(m_lifeBar.gameObject, 0.2f, ls);

		
		Vector3 lp = m_flashParticle.transform.localPosition;
		// Moves the spark to the bar's target end: x = length/2 when full, about -length/2 when
		// empty. It uses the target scale, not the tweened one.
		lp.x = ls.x - m_lifeBarLength/2;
        
		m_flashParticle.transform.localPosition = lp;
		
		if (dgDefine.IsPushMap)
		{
			// Push-map stars come from the stage pass conditions, not from life thresholds.
			int curStar = mpPassCondition.GetCurStarInGame(dgDefine.PushMapStage);
			if (curStar > 0)
			{
				if (m_starLeft.spriteName.Equals("star_side_gray"))
				{
					m_starLeft.spriteName = "star_side";
					// 在这里加动画..
					Color c = m_starLeft.color;
					// A newly lit star pops in: it starts at half alpha and four times its scale,
					// then tweens back to its original colour and size over 0.3 s. The gray-sprite
					// check stops the pop from replaying on every render.
					m_starLeft.color = new Color(c.r, c.g, c.b, 0.5f);
					TweenColor.Begin(m_starLeft.gameObject, 0.3f, c);
					
					Vector3 s = m_starLeft.transform.localScale;
					m_starLeft.transform.localScale = s*4;
					TweenScale.Begin(m_starLeft.gameObject, 0.3f, s);
				}
			}
			else
			{
				m_starLeft.spriteName = "star_side_gray";
				m_starLeft.MakePixelPerfect();
			}
			if (curStar > 1)
			{
				if (m_starMid.spriteName.Equals("star_mid_gray"))
				{
					m_starMid.spriteName = "star_mid";
					// 在这里加动画..
					Color c = m_starMid.color;
					m_starMid.color = new Color(c.r, c.g, c.b, 0.5f);
					TweenColor.Begin(m_starMid.gameObject, 0.3f, c);
					
					Vector3 s = m_starMid.transform.localScale;
					m_starMid.transform.localScale = s*4;
					TweenScale.Begin(m_starMid.gameObject, 0.3f, s);
				}
			}
			else
			{
				m_starMid.spriteName = "star_mid_gray";
				m_starMid.MakePixelPerfect();
			}
			if (curStar > 2)
			{
				if (m_starRight.spriteName.Equals("star_side_gray"))
				{
					m_starRight.spriteName = "star_side";
					// 在这里加动画..
					Color c = m_starRight.color;
					m_starRight.color = new Color(c.r, c.g, c.b, 0.5f);
					TweenColor.Begin(m_starRight.gameObject, 0.3f, c);
					
					Vector3 s = m_starRight.transform.localScale;
					m_starRight.transform.localScale = s*4;
					TweenScale.Begin(m_starRight.gameObject, 0.3f, s);
				}
			}
			else
			{
				m_starRight.spriteName = "star_side_gray";
				m_starRight.MakePixelPerfect();
			}
			
		}
		else if (Mathf.Approximately(m_life, MAX_LIFE))
		{
			if (m_starRight.spriteName.Equals("star_side_gray"))
			{
				m_starRight.spriteName = "star_side";
			}
		}
		else
		{
			if (m_starRight.spriteName.Equals("star_side"))
			{
				m_starRight.spriteName = "star_side_gray";
			}
			
			if (m_life >= MIDDLE_LIFE)
			{
				if (m_starMid.spriteName.Equals("star_mid_gray"))
				{
					m_starMid.spriteName = "star_mid";
				}
			}
			else
			{
				if (m_starMid.spriteName.Equals("star_mid"))
				{
					m_starMid.spriteName = "star_mid_gray";
				}
				
				if (m_life >= MIN_LIFE)
				{
					if (m_starLeft.spriteName.Equals("star_side_gray"))
					{
						m_starLeft.spriteName = "star_side";
					}
				}
				else if (m_starLeft.spriteName.Equals("star_side"))
				{
					m_starLeft.spriteName = "star_side_gray";
				}
			
			}
		}
	}
	
	public float life
	{
		get { return m_life;}
	}
	
	public float percent()
	{
		// Fraction of the cap, e.g. 65 of 130 gives 0.5.
		return m_life/MAX_LIFE;
	}
	
	public void gameOver()
	{
		// Disabling the component stops Update; the flag makes addLife return early.
		m_isGameOver = true;
		this.enabled = false;
	}
}
