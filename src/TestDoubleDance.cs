/*
 * Replays one named animation on the partner model every frame through dgAniLib, passing 0.1 and
 * StopSameLayer. SetPlayingAnimation swaps the clip name and ignores null, so the last clip keeps
 * playing.
 */
using UnityEngine;

public class TestDoubleDance : MonoBehaviour {
    public static TestDoubleDance sInstance = null;
    void Awake()
    {
        sInstance = this;
    }
	// Use this for initialization
	void Start () {
	
	}
    public bool isPartner = false;

    public Animation m_partnerAnim;


    public string m_curPlaying = "standby_0";
	// Update is called once per frame
	void Update () {
            UpdateAnimation();
	}

    void UpdateAnimation()
    {
        dgAniLib.instance.playAnimation(m_partnerAnim, m_curPlaying, 0.1f, PlayMode.StopSameLayer);
    }

    public void SetPlayingAnimation(string name)
    {
        if (name == null)
            return;
        m_curPlaying = name;
    }
}
