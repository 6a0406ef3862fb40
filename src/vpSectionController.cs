/*
 * Builds and runs one section of gesture markers. An init method creates the markers first. In
 * normal mode they sit centered in a row and are graded when the player submits against the time
 * bar. In special mode they are laid along a strip that FixedUpdate scrolls right, and each is
 * graded by its distance from the target. Romantic sections split the markers between the local
 * player's list and the partner's list, chosen by the local role's sex, and the object destroys
 * itself once it has no children left.
 */
using UnityEngine;
using System.Collections;

public class vpSectionController : MonoBehaviour {

	public vpGestureController m_prefab_ges;

	public AudioClip m_submitAudio;
	public AudioClip m_directionAudio;

	/// <summary>
	/// CHECK_UNIT_DIS converts time-bar distance into the units of dgDefine's thresholds;
	/// UNIT_SEPARATION is the spacing between markers in a row.
	/// </summary>
	public static float CHECK_UNIT_DIS = 20f;
	public static float UNIT_SEPARATION = 86f;

	ArrayList m_gesList = new ArrayList();

	ArrayList m_partnerList = new ArrayList();
	
	bool isFill;
	int m_secIndex;
	/// <summary>
	/// Each index points at the next marker to match, in m_gesList and m_partnerList respectively.
	/// </summary>
	public int m_gesIndex , m_gesRomanticIndex;
		/// <summary>
		/// A partner section never accepts input and never reports a miss.
		/// </summary>
		public bool m_isPartnerSection;
	public float m_moveSpeed;
	/// <summary>
	/// Set once the section has been graded or missed, so the normal-mode check in Update acts only
	/// once.
	/// </summary>
	bool m_isDestory;

	public float m_startTime;
	public void initWithSection( vpSection sec , vpGameType type )
	{
		m_startTime = uTimer.instance.timer;
		if( type == vpGameType.kNormal )
		{
			m_secIndex = sec.m_index;
			float sepUnit = UNIT_SEPARATION;
			// Centers the row: 3 markers give x = -86, 0 and 86.
			float beginPos = -sepUnit * ( sec.m_gesList.Count - 1 ) / 2f;
			
			for( int i = 0 ; i < sec.m_gesList.Count ; ++ i )
			{
				// Creation stops at the first kNone, so markers after it are never made.
				if( (int)sec.m_gesList[i] == (int)vpGesType.kNone )
					return;
				
				vpGestureController ges = ( Instantiate( m_prefab_ges ) as vpGestureController );
				ges.transform.parent = transform;
				ges.transform.localPosition = new Vector3( sepUnit * i + beginPos , 0f , 0f );
				ges.transform.localScale = Vector3.zero;
				ges.init( (vpGesType)sec.m_gesList[i] , vpGestureController.OFFSET_TIME);
				
				m_gesList.Add( ges );
			}
		}else if( type == vpGameType.kSpecial )
		{
			m_secIndex = sec.m_index;
			float bg_size = uAdjustScale.STANDARD_SCREEN_WIDTH;
			// Spacing is width * sMusicFrom / (BitDensity * count). Markers go leftward from
			// beginPos, so later markers reach the target later as the strip scrolls right.
			float sepUnit = bg_size * gStaticVarNew.instance.sMusicFrom / ( dgDefine.BitDensity * sec.m_gesList.Count ); 
			float beginPos = vpBgController.TARGET_POS - bg_size * dgDefine.offset_width / dgDefine.BitDensity + uAdjustScale.STANDARD_SCREEN_WIDTH / 2f;
			
			// The strip covers one screen width per BitDensity beats. At 120 BPM with BitDensity 9
			// the speed is width * 120 / 540, so a full screen passes in 4.5 s.
			m_moveSpeed = gStaticVarNew.instance.sMusicBPM * bg_size / ( dgDefine.BitDensity * 60f );
			
			for( int i = 0 ; i < sec.m_gesList.Count ; ++ i )
			{
				// In special mode a kNone entry is skipped instead of ending the loop, leaving a
				// gap at its slot.
				if( (int)sec.m_gesList[i] != (int)vpGesType.kNone )
				{
					vpGestureController ges = ( Instantiate( m_prefab_ges ) as vpGestureController );
					ges.transform.parent = transform;
					ges.transform.localPosition = new Vector3( beginPos - sepUnit * i , vpBgController.TRAGET_OUTLINE , 0f );
					ges.transform.localScale = Vector3.zero;
					ges.init( (vpGesType)sec.m_gesList[i] , i * vpGestureController.OFFSET_TIME);
					
					m_gesList.Add( ges );
				}
			}
			
		}
	}

	void UpdateNormal()
	{
		foreach( vpGestureController ges in m_gesList )
		{
			ges.state = vpGestureController.State.kDisappear;
		}
	}

	public void initRomanitcSelfSection( vpSection sec ,ArrayList indexArray )
	{
		m_startTime = uTimer.instance.timer;
		// Sorts the caller's list in place. Outside show time, entry i gives the slot of marker i,
		// so indexArray needs at least as many entries as there are markers.
		indexArray.Sort();
	
		m_secIndex = sec.m_index;
		float sepUnit = UNIT_SEPARATION;

		ArrayList myList = new ArrayList();
		// Sex 0 takes the section's main list and any other value its partner list.
		// initRomantinPartnerSection makes the opposite choice, so both sides agree on who dances
		// which list.
		if(GameMain.instance.GetLocalRoleData().sex == 0)
		{
			myList = sec.m_gesList;
		}
		else
		{
			myList = sec.m_partnerGesList;
		}
		float beginPos = -sepUnit * (myList.Count-1)   / 2f;

		for( int i = 0 ; i < myList.Count  ; ++ i )
		{
			if( (int)myList[i] == (int)vpGesType.kNone )
					return;
			
			
			vpGestureController ges = ( Instantiate( m_prefab_ges ) as vpGestureController );
			ges.transform.parent = transform;
			int posIndex = 0;
	
			// In show time the slots run from 0 to n-1; the partner section uses the main list's
			// count + i, which places partner markers right after these.
			if(vpEventController.sInstance.isInShowTime) posIndex = i;
			else posIndex = (int)indexArray[i];
			ges.transform.localPosition = new Vector3( sepUnit * posIndex , 0f , 0f );
			ges.transform.localScale = Vector3.zero;
			ges.init( (vpGesType)myList[i] , vpGestureController.OFFSET_TIME);
				
			m_gesList.Add( ges );
		}		
	}

	public void initRomantinPartnerSection( vpSection sec ,ArrayList indexArray)
	{
		m_startTime = uTimer.instance.timer;
		m_secIndex = sec.m_index;
		indexArray.Sort();
		
		float sepUnit = UNIT_SEPARATION;

		ArrayList myList = new ArrayList();
		if(GameMain.instance.GetLocalRoleData().sex == 0)
		{
			myList = sec.m_partnerGesList;
		}
		else
		{
			myList = sec.m_gesList;
		}
		float beginPos = -sepUnit * (myList.Count-1)   / 2f;

		
		for( int i = 0 ; i < myList.Count    ; ++ i )
		{
			if( (int)myList[i] == (int)vpGesType.kNone )
				return;
			
			vpGestureController ges = ( Instantiate( m_prefab_ges ) as vpGestureController );
			ges.transform.parent = transform;

			// The error is only logged, and execution goes on to the indexArray lookup below.
			if(i >= indexArray.Count)
			{
				Debug.LogError("index > indexarray");
			}
	
			int posIndex = 0;

			if(vpEventController.sInstance.isInShowTime)  //演示时间在两个区间刚好显示
			posIndex = sec.m_gesList.Count + i;
			else posIndex = (int)indexArray[i];
			ges.transform.localPosition = new Vector3( sepUnit * posIndex  , 0f , 0f );
			ges.transform.localScale = Vector3.zero;
			// Partner markers use initRomantic and go into m_partnerList, which
			// CheckRomanticGesture and UpdateRomantic work on.
			ges.initRomantic( (vpGesType)myList[i] , vpGestureController.OFFSET_TIME);
			m_partnerList.Add( ges );
		}		
    }

    public void CheckRomanticGesture(vpGesType type)
    {
		// The index advances only when the current partner marker accepts the type; a wrong type
		// leaves it in place.
		if (m_partnerList.Count > 0 && m_gesRomanticIndex < m_partnerList.Count)
		{
			vpGestureController DesController = (vpGestureController)m_partnerList[m_gesRomanticIndex];
				
			if(DesController.checkSelected(type))
			{
				m_gesRomanticIndex ++;
			}
		}
	}

	void UpdateRomantic()
	{
		foreach( vpGestureController ges in m_partnerList )
		{
			ges.state = vpGestureController.State.kDisappear;
		}
	}
	
	public bool checkGesture( vpGesType type )
	{
		if(m_isPartnerSection)
		{
			return false;
		}

		if( vpGestureManager.sInstance.gameType == vpGameType.kNormal )
		{			
			// Submit counts only after every marker has been matched. It then grades by the
			// absolute time-bar distance over 20, so a distance of 10 gives 0.5, a great. At 1.2
			// or more no result is shown, but the method still returns true.
			if( type == vpGesType.kSumbit )
			{
				if( m_gesIndex >= m_gesList.Count )
				{
					UpdateNormal();
					m_isDestory = true;
					float dis = Mathf.Abs( vpTimeBarController.sInstance.getDisFromTarget() ) / CHECK_UNIT_DIS;
					
					if( dis < dgDefine.GESTURE_RESULT_DISTANCE_PERFECT )
					{
						vpGestureManager.sInstance.showResult( GestureResult.kPerfect );
					}
					else if( dis < dgDefine.GESTURE_RESULT_DISTANCE_GREAT )
					{
						vpGestureManager.sInstance.showResult( GestureResult.kGreat );
					}
					else if( dis < dgDefine.GESTURE_RESULT_DISTANCE_BAD )
					{
						vpGestureManager.sInstance.showResult( GestureResult.kGood );
					}					
					return true;
				}
				
				return false;
			}
			
			// Any other gesture must match the current marker; a mismatch returns false without
			// advancing.
			if( m_gesList.Count > 0 && m_gesIndex < m_gesList.Count )
			{
				vpGestureController component = ( m_gesList[ m_gesIndex ] as vpGestureController );
				
				if( component.checkSelected( type ) )
				{
					m_gesIndex ++;
					return true;
				}
			}		
		}else if( vpGestureManager.sInstance.gameType == vpGameType.kSpecial )
		{
			if( m_gesList.Count > 0 && m_gesIndex < m_gesList.Count )
			{			
				vpGestureController component = ( m_gesList[ m_gesIndex ] as vpGestureController );
				
				// The offset is the marker's distance from the target's left edge in world units,
				// measured in marker widths.
				float offset = Mathf.Abs( component.transform.position.x - 
				                         uUtils.local2World( vpBgController.TARGET_POS - vpBgController.TARGET_SIZE / 2f ) ) 
					/ uUtils.local2World( vpGestureController.SIZE );

				// Inside the window the method returns true even if the gesture does not match the
				// marker.
				if( offset < dgDefine.GESTURE_RESULT_DISTANCE_BAD )
				{
					if( component.checkSelected( type ) )
					{
						component.state = vpGestureController.State.kFadeout;
						if( offset < dgDefine.GESTURE_RESULT_DISTANCE_PERFECT )
						{
							vpGestureManager.sInstance.showResult( GestureResult.kPerfect );
						}else if ( offset < dgDefine.GESTURE_RESULT_DISTANCE_GREAT )
						{
							vpGestureManager.sInstance.showResult( GestureResult.kGreat );
						}else
						{
							vpGestureManager.sInstance.showResult( GestureResult.kGood );
						}
						
						if( component.Type == vpGesType.kSumbit )
						{
							NGUITools.PlaySound( m_submitAudio );
						}else
						{
							NGUITools.PlaySound( m_directionAudio );
						}
						
					}
					return true;
				}				
			}
		}
		
		return false;
	}
	
	void FixedUpdate()
	{
		if( vpGestureManager.sInstance.gameType == vpGameType.kSpecial )
		{
			// Time.deltaTime inside FixedUpdate is the fixed step, so the strip moves m_moveSpeed
			// units per second.
			float delta = m_moveSpeed * Time.deltaTime;
			transform.localPosition += Vector3.right * delta;
		}
	}
	
	void Update()
	{
		// Once every marker child is gone, the section deletes itself.
		if( transform.childCount == 0 )
			Destroy( gameObject );
		
		if( !m_isDestory && vpGestureManager.sInstance.gameType == vpGameType.kNormal )
		{
			// A section counts as missed once the library has moved past it and the signed
			// time-bar distance over 20 reaches 1.2. A partner section then fades without
			// reporting a miss.
			if( m_secIndex < vpGestureLibrary.getInstance().m_curIndex )
			{
				float dis = vpTimeBarController.sInstance.getDisFromTarget() / CHECK_UNIT_DIS;

				if( dis >= dgDefine.GESTURE_RESULT_DISTANCE_BAD )
				{
					m_isDestory = true;
					if(!m_isPartnerSection)
						vpGestureManager.sInstance.showResult( GestureResult.kMiss );
					UpdateNormal();
					UpdateRomantic();
				}
			}
		}else if( vpGestureManager.sInstance.gameType == vpGameType.kSpecial )
		{
			// In special mode FixedUpdate moves the strip, once per step at m_moveSpeed.
			
			if( transform.localPosition.x > Screen.width )
			{
				// Scrolling past the screen width ends special mode by setting the game type to
				// kNone.
				vpGestureManager.sInstance.SetvpGameType( vpGameType.kNone );
			}
		}
	}
}
