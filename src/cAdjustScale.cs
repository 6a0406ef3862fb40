using UnityEngine;

/// <summary>
/// Runs in the editor too, so the scale follows the game view while editing.
/// </summary>
[ExecuteInEditMode]
public class cAdjustScale : MonoBehaviour
{
    public bool m_response = false;
    public bool m_isResponseOnStart = true;

    public bool m_response_x = true;
    public bool m_response_y = true;
    public bool m_response_z = true;
	
    void Start() 
    {
        if (m_isResponseOnStart)
        {
            response();
        }
    }

    void Update()
    {
        if(Application.isEditor && !Application.isPlaying)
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
    /// The factor is the screen's width in UI units (750 high) over 1250: 1 at 1250 by 750, for
    /// example 0.9 at 960 by 640. Axes that are
    /// turned off are set to 1, not left as they were.
    /// </summary>
    private void response()
    {
        float realHeight = 750.0f * (Screen.width) / (Screen.height);

        float factor = realHeight / 1250.0f;

        Vector3 scale = transform.localScale;
        scale.x = m_response_x ? factor : 1.0f;
        scale.y = m_response_y ? factor : 1.0f;
        scale.z = m_response_z ? factor : 1.0f;
        transform.localScale = scale;
    }
}
