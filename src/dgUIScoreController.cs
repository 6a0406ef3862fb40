/*
 * Keeps the player's score, shows it on this object's UILabel and plays a flash particle when
 * gStaticFun.receiveScore returns true. Awake creates the particle, so it has to run before
 * refreshLabel, which Start and both addScore overloads call. In network mode every score that is
 * added is also sent with ReqRhythmHit.
 */
using UnityEngine;

public class dgUIScoreController : MonoBehaviour
{
	public ParticleSystem m_prefab_flashParticle;
    [HideInInspector]
    public int m_TeamScore;
	[HideInInspector]
    public int m_teamWholeScore;
    [HideInInspector]
    public int m_score;
	
	private ParticleSystem m_flashParticle = null;
	

	
	private float ARROWSOCRE = 10;
	private float TAPSOCRE = 5;
	private float SLIDERSTARTSOCRE = 4;
	private float SLIDEROTHERSOCRE = 1;
	private float HOLDSTARTSOCRE = 4;
	private float HOLDOTHERSOCRE = 1;


	public static dgUIScoreController sInstance=null;
	
	public void addScore( int score )
	{
		m_score += score;
		if( dgDefine.IdanceModel == IsDanceModel.NetWork_Dance )
		{
			ProNetWorkMsg.ReqRhythmHit( (byte)score ,m_score,m_teamWholeScore,1);
		}
		refreshLabel();
	}
	
	public void addScore( GestureResult typeResult,rsBeatController.Type iType,bool bFirst)
	{
		m_score += ScoreConfig.GetScore(typeResult,iType,bFirst);
        // This is integer division, so a score of 100 gives 100 / 35 = 2. Only this overload
        // recomputes the value; the int overload leaves it as it was.
        m_teamWholeScore = m_score / 35;
		if( dgDefine.IdanceModel == IsDanceModel.NetWork_Dance )
		{
			ProNetWorkMsg.ReqRhythmHit( (byte)typeResult ,m_score,m_teamWholeScore,1);
		}

		refreshLabel();
	}
	
	public void refreshLabel()
	{
		UILabel uiLabel = GetComponent<UILabel>();
		uiLabel.text = m_score.ToString();
		bool isTrue = false;
		
		if( dgDefine.IdanceModel == IsDanceModel.NetWork_Dance )
		{
			// Network mode casts the GUID straight to int, while local mode parses its string
			// form.
			isTrue = gStaticFun.receiveScore((int)GameMain.instance.m_localCharGUID , m_score , m_teamWholeScore);
		}
		else 
		{
			isTrue = gStaticFun.receiveScore(int.Parse( GameMain.instance.m_localCharGUID.ToString()) , m_score , m_teamWholeScore);			
		}
		
		if( isTrue )
		{
			if( gameObject.activeSelf )
			{
				// The flash is moved along x to the printed width of the score text; the flash is
				// skipped while this object is inactive.
				Vector2 pos = uiLabel.font.CalculatePrintedSize( uiLabel.text
																,uiLabel.supportEncoding
																,uiLabel.symbolStyle );


				Vector3 particlePos = m_flashParticle.transform.localPosition;
				particlePos.x = pos.x;
				
				m_flashParticle.transform.localPosition = particlePos;
				
				m_flashParticle.Play();
			}
		}
	}
	
	void Awake()
	{
		sInstance = this;
		
		m_flashParticle = Instantiate( m_prefab_flashParticle ) as ParticleSystem;
		m_flashParticle.transform.parent = transform.parent;
		m_flashParticle.transform.localScale = Vector3.one;
		// The particle shares the label's parent and starts stopped at y = -11.5, so it plays only
		// when a score is accepted.
		m_flashParticle.transform.localPosition = new Vector3( 0, -11.5f, 0 );
		m_flashParticle.Stop();
	}
	
	void Start()
	{
		refreshLabel();
	}
}
