using UnityEngine;

/// <summary>
/// Runs in the editor too, so the clip follows the game view size while editing.
/// </summary>
[ExecuteInEditMode]
public class cAdjustPanelClip : MonoBehaviour {

    public bool m_response = false;
    public bool m_isResponseOnStart = true;

    public float m_bottomOffse = 0.0f;

	void Start () {
        
        if ( m_isResponseOnStart )
        {
            response();
        }
        
	}
    
    void Update()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            response();
        }
        if (m_response)
        {
            m_response = false;
            response();
        }   
    }

    /// <summary>
    /// Scales the clip height to the screen aspect against a 1250 wide by 750 high reference. Example:
    /// at 1250 by 750 the factor is 1 and the height is 750 plus the local y minus the bottom offset. The
    /// clip is centred at half the height below the panel origin.
    /// </summary>
    public void response()
    {
        float realHeight = 750.0f * (Screen.width) / (Screen.height);

        float factor = realHeight / 1250.0f;

        Vector4 range = GetComponent<UIPanel>().clipRange;
        range.w = 750.0f/factor + transform.localPosition.y - m_bottomOffse;
        range.y = - range.w / 2;
        GetComponent<UIPanel>().clipRange = range;
    }
}
