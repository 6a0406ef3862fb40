/*
 * Animates one result star. After the delay passed to StartUpdateStarEffect, it swaps the child
 * sprite to "star" and scales the object from 1.3x to 1.35x of its original scale in 0.1 s. When
 * that tween finishes, StartSecond turns on polling in Update. Once the scale reaches 1.35x,
 * SecondEffect shrinks it back to the original scale in 0.07 s and plays the particle copy. Start
 * must run before the effect, because it records the original scale and both targets.
 */
using UnityEngine;

public class subEndingPanel_Star : MonoBehaviour
{
    private bool m_needUpdate ;
    public ParticleSystem m_starEndParticle;

    private Vector3 m_startVector = Vector3.zero;

    private Vector3 m_secondVector = Vector3.zero;

    private Vector3 m_selfVector = Vector3.zero;

	// Use this for initialization
	void Start()
    {
        m_selfVector = gameObject.transform.localScale;
        m_startVector = new Vector3(m_selfVector.x * 1.35f,m_selfVector.y * 1.35f,m_selfVector.z * 1.35f);
        m_secondVector = new Vector3(m_selfVector.x * 1.3f,m_selfVector.y * 1.3f,m_selfVector.z * 1.3f);
        InitStartParticle();
	}
	
	// Update is called once per frame
	void Update()
    {
	    if( m_needUpdate )
        {
            CheckUpdate();
        }
	}

    public void StartUpdateStarEffect( float delayTime )
    {
        Invoke("DelayPlayEffect",delayTime);
    }

    void DelayPlayEffect()
    {
        StartEffect();
        ChangeStarState();
    }

    void StartEffect()
    {
        RemoveScoreTweenScale(gameObject);
        TweenScale scoreScale = gameObject.AddComponent("TweenScale") as TweenScale;
        scoreScale.duration = 0.1f;
        scoreScale.from = m_secondVector;
        scoreScale.to = m_startVector;
        scoreScale.eventReceiver = gameObject;
        scoreScale.callWhenFinished = "StartSecond";
    }

    void StartSecond()
    {
        m_needUpdate = true;
    }

    void SecondEffect()
    {
        RemoveScoreTweenScale(gameObject);
        TweenScale starscoreScale = gameObject.AddComponent("TweenScale") as TweenScale;
        starscoreScale.duration = 0.07f;

        starscoreScale.from = m_startVector;
        starscoreScale.to = m_selfVector;

        m_starEndParticle.Play(true);
    }

    void ChangeStarState()
    {
        UISlicedSprite starSprite = gameObject.GetComponentInChildren<UISlicedSprite>();
        starSprite.spriteName = "star";
    }

    void RemoveScoreTweenScale( GameObject control )
    {
        TweenScale scoreTween = control.GetComponent<TweenScale>();
        if( scoreTween != null)
            Destroy( scoreTween );
    }

    void CheckUpdate()
    {
        // Unity's Vector3 == is an approximate comparison, so this fires once the first tween has
        // reached its end value, and the flag stops further checks.
        if( m_startVector == gameObject.transform.localScale )
        {      
            m_needUpdate = false;
            SecondEffect();
        }
    }

    void InitStartParticle()
    {
        // Replaces the assigned prefab reference with a child instance placed at local z -2.1 on
        // layer 31, paused until SecondEffect plays it.
        m_starEndParticle = Instantiate(m_starEndParticle) as ParticleSystem;
        m_starEndParticle.transform.parent = gameObject.transform;
        m_starEndParticle.transform.localPosition = new Vector3(0,0,-2.1f);
        m_starEndParticle.gameObject.layer = 31;
        m_starEndParticle.Pause(true);
    }
}
