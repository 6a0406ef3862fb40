/*
 * Pops up the judgement sprite for each hit, plays its sound and keeps running counts for a
 * precision rate. setSprite shows the sprite at zero scale and records the result. Update grows
 * the sprite toward its own size and hides it once RESULT_SPRITE_DURATION has passed. The counts
 * are read back through resultCount and ComputerPercisionRate.
 */
using UnityEngine;

public class dgUIResultController : MonoBehaviour
{
	public AudioClip m_audioPerfect2 = null;
	public AudioClip m_audioPerfect3 = null;
	public AudioClip m_audioPerfect4 = null;
	public AudioClip m_audioPerfect5 = null;
	
	public AudioClip  m_audioClipGood = null;
	public AudioClip  m_audioClipGreat = null;
	public AudioClip  m_audioClipPerfect1 = null;
	public AudioClip  m_audioClipWrong = null;
	public AudioClip  m_audioClipMiss = null;
	
	public int m_goodNum = 0;
	public int m_goodBadNum = 0;
	public int m_goodBetterNum = 0;
	public int m_greatNum = 0;
	public int m_criticalNum = 0;
	public int m_perfectNum = 0;
	public int m_missNum = 0;
	
	private float m_timer = 0f;
	
	private Vector2 m_size = Vector2.zero;
	
	public static dgUIResultController sInstance=null;
	
	public void setSprite( string name )
	{
		UISprite uiSprite = GetComponent< UISprite >();
		uiSprite.spriteName = name;

		// Resetting the timer and the scale restarts the pop-in, even if the previous result is
		// still on screen.
		m_timer = 0f;
		gameObject.active = true;
		transform.localScale = Vector3.zero;
		m_size = uUtils.getSpriteSize( uiSprite );

		RememberResult( name );
		
		// In the special game type only misses make a sound; every other result is shown silently.
		if( vpGestureManager.sInstance != null && vpGestureManager.sInstance.gameType == vpGameType.kSpecial )
		{
			if( name.Equals( dgDefine.RESULT_STRING_MISS ) )
			{
				NGUITools.PlaySound( m_audioClipMiss );
			}
			else
			{
				// do nothing.
			}
			
		}
		else
		{
			// GOODBETTER and CRITICAL have no branch here, so they are counted but silent; BAD
			// plays the wrong clip, but RememberResult does not count it.
			if( name.Equals( dgDefine.RESULT_STRING_GOOD ) )
			{
				NGUITools.PlaySound( m_audioClipGood );
			}
			else if( name.Equals( dgDefine.RESULT_STRING_GREAT ) )
			{
				NGUITools.PlaySound( m_audioClipGreat );
			}
			else if( name.Equals( dgDefine.RESULT_STRING_PERFECT ) )
			{
				PlayerPerfectSound();
			}
			else if( name.Equals( dgDefine.RESULT_STRING_BAD ) )
			{
				NGUITools.PlaySound( m_audioClipWrong );
			}
			else if( name.Equals( dgDefine.RESULT_STRING_MISS ) )
			{
				NGUITools.PlaySound( m_audioClipMiss );
			}
		}
	}
	
	public void RememberResult( string name ,bool isFirst = true)
	{
        // Only the first report of a hit is counted; later reports return without touching any
        // count.
        if (!isFirst)
        {
            return;
        }
		if( name.Equals( dgDefine.RESULT_STRING_GOOD ) )
		{
			// m_goodNum totals both kinds of good, and m_perfectNum includes criticals, so the
			// totals below add each hit only once.
			m_goodBadNum ++;
			m_goodNum ++;
		}
		else if( name.Equals( dgDefine.RESULT_STRING_GOODBETTER ) )
		{
			m_goodBetterNum ++;
			m_goodNum ++;
		}
		else if( name.Equals( dgDefine.RESULT_STRING_GREAT ) )
		{
			m_greatNum ++;
		}
		else if( name.Equals( dgDefine.RESULT_STRING_CRITICAL ) )
		{
			m_perfectNum ++;
			m_criticalNum ++;
		}
		else if( name.Equals( dgDefine.RESULT_STRING_PERFECT ) )
		{
			m_perfectNum ++;
		}
		else if( name.Equals( dgDefine.RESULT_STRING_MISS ) )
		{
			m_missNum ++;
		}
	}
	
	public float ComputerPercisionRate()
	{
		float rate = 0f;
		// Weights are 0.2 for plain good, 0.4 for better good, 0.75 for great, 1 for perfect or
		// critical and 0 for a miss. Example: 2 good, 1 great, 1 perfect and 1 miss give 0.4 +
		// 0.75 + 1 = 2.15 over 5, which is 0.43.
		float single = m_goodBadNum * 0.2f
		+ m_goodBetterNum * 0.4f
		+ m_greatNum * 0.75f
		+ m_perfectNum;
		int totle = m_missNum + m_goodNum + m_greatNum + m_perfectNum;
		
		if ( totle > 0 )
		{
			rate = single / totle;
			return rate;
		}
		else
		{
			return 0f;
		}	
	}
	
	public int resultCount()
	{
		return m_missNum + m_goodNum + m_greatNum + m_perfectNum;
	}

	void Awake ()
	{
		sInstance=this;
	}

	void Start ()
	{
		gameObject.active=false;
	}

	void Update ()
	{
		m_timer +=Time.deltaTime;
		// The Lerp factor is a fixed fraction per frame and is not scaled by deltaTime; the z of
		// m_size becomes 0.
		transform.localScale=Vector3.Lerp(transform.localScale,m_size,dgDefine.RESULT_SPRITE_DURATION / 2f );
		if ( m_timer>dgDefine.RESULT_SPRITE_DURATION )
		{
			gameObject.active=false;
		}
	}

	void PlayerPerfectSound ()
	{
		int combo=dgUIComboController.sInstance.m_combo;
		// Combo is capped at 4, which picks one of five clips. Combo 0 plays the first clip, 1 to
		// 3 play the next ones, and 4 or more plays the fifth; a negative combo matches no case
		// and plays nothing.
		if( combo >=4)
		{
			combo = 4;
		}
		switch( combo )
		{
		case 0:
			NGUITools.PlaySound( m_audioClipPerfect1 );
		break;
		case 1:
			NGUITools.PlaySound( m_audioPerfect2 );
			break;
		case 2:
			NGUITools.PlaySound( m_audioPerfect3 );
			break;
		case 3:
			NGUITools.PlaySound( m_audioPerfect4 );
			break;
		case 4:
			NGUITools.PlaySound( m_audioPerfect5 );
			break;
		}
	}
	
}
