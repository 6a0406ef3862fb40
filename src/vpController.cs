/*
 * Turns a gesture button press, by touch or by the assigned key, into a gesture check and a short
 * grow effect on the button's tween target sprite. OnPress adds a '-Particle' suffix to the sprite
 * name and starts the growth. Update advances the growth each frame through UpdateParitcle, which
 * then resets the scale and the name; releasing the button resets both at once.
 */
using UnityEngine;

public class vpController : MonoBehaviour
{
	public vpGesType m_type;
	private bool    startUpdate = false;
	private float   index = 1f;
    private GameObject m_updateSprite;
	private GameObject m_scaleSprite;
	private float oldX;
	private float oldY;
	public KeyCode m_keyCode;
	// Use this for initialization
	void Start ()
	{
        
		m_updateSprite = GetComponent<UIButton>().tweenTarget;

		if(GetComponent<UIButtonScale>().tweenTarget != null)
		{
			m_scaleSprite =  GetComponent<UIButtonScale>().tweenTarget.gameObject;
		}

		// The target's starting scale is cached here and restored after each effect.
		oldX = m_updateSprite.transform.localScale.x;
		oldY = m_updateSprite.transform.localScale.y;
	}
	
	// Update is called once per frame
	void UpdateParitcle ()
	{
		if( startUpdate == true )
		{
			// Growth is counted in frames: starting at 1 and rising 0.15 per frame, it reaches
			// about 2.5 after ten frames, near 962 × 887, before the reset.
			index += 0.15f;
			m_updateSprite.transform.localScale = new Vector3(385 * index, 355 * index, 1 );
			if( index >= 2.5f )
			{
				startUpdate = false;
				index = 1f;
				m_updateSprite.transform.localScale = new Vector3(oldX,oldY);
                UISprite sprite = m_updateSprite.GetComponent<UISprite>();
                string[] spriteName = sprite.spriteName.Split(new string[] { "-Particle" }, System.StringSplitOptions.None);
                sprite.spriteName = spriteName[0];
                // m_updateSprite is cleared here, which is why OnPress fetches the tween target
                // again on every call.
                m_updateSprite = null; 
			}
		}
	}

	void OnPress( bool isPressed )
    {
        m_updateSprite=GetComponent<UIButton>().tweenTarget;
        UISprite sprite = m_updateSprite.GetComponent<UISprite>();
        // Splitting on '-Particle' and keeping the first part gives the base name whether or not
        // the suffix is already there.
        string[] spriteName=sprite.spriteName.Split(new string[]{"-Particle"}, System.StringSplitOptions.None);
		if (isPressed)
        {
            vpGestureManager.sInstance.checkGesture (m_type);
			if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
			{
				RomanticNetData.sInstance.SendCurControlState((byte)m_type);
			}
            sprite.spriteName = spriteName[0] + "-Particle";		
			startUpdate = true;
		}
		else
		{
            sprite.spriteName = spriteName[0];
			m_updateSprite.transform.localScale = new Vector3(oldX,oldY);
			startUpdate=false;
		}
	}
	
	void Update()
	{
		// Key up does nothing, so a keyboard press ends only when the growth runs out.
		if (m_keyCode != KeyCode.None && Input.GetKeyDown(m_keyCode))
		{
			OnPress(true);
		}
		else if (m_keyCode != KeyCode.None && Input.GetKeyUp(m_keyCode))
		{
		}
		UpdateParitcle();
	}
}
