/*
 * A singleton set in Awake. setType, which Start runs with kNone, shows the combo label and passes
 * 1 to SetMixComboRemNum for any type it is given; the three sizes are public statics.
 */
using UnityEngine;

public class vpBgController : MonoBehaviour
{
	public UISprite   m_timeLine = null;
	public UISprite   m_outLine  = null;

	public static vpBgController sInstance = null;

	// Use this for initialization
	void Start()
	{
		setType( vpGameType.kNone );
	}

	void Awake()
	{
		sInstance = this;
	}

	public void setType( vpGameType type )
	{		
		dgUIComboController.sInstance.ShowComboLabel();
		dgUIComboController.sInstance.SetMixComboRemNum( 1 );
	}

	public static float TARGET_POS = 150f;
	public static float TRAGET_OUTLINE = 100f;
	public static float TARGET_SIZE = 140f;
}
