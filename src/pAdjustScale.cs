/*
 * Sets the chosen axes of the local scale to the screen-width ratio and the others to 1. response
 * is public, and pAlbumController calls it after adding album items.
 */
using UnityEngine;

[ExecuteInEditMode]
public class pAdjustScale : MonoBehaviour
{
    
	public bool m_response;
	public bool m_isResponseOnStart = true;
	public bool m_response_x = true;
	public bool m_response_y = true;
	public bool m_response_z = false;
	
	void Start ()
	{
		if(m_isResponseOnStart)
			response();
	}
	
	void Update () 
	{
		if (Application.isEditor && !Application.isPlaying)
			response();
		
		if (m_response)
		{
			m_response = false;
			response();
		}
	}
	
	public void response() 
	{
        float screenWidthReal = 750f * Screen.width / Screen.height;
        
		float widthRadio = screenWidthReal / 1250f;
		
		if (widthRadio > 1)
			widthRadio = 1;
		
		Vector3 scale = gameObject.transform.localScale;
		// An existing scale is replaced, not multiplied. At ratio 0.8 with the default flags the
		// scale becomes (0.8, 0.8, 1).
		scale.x = m_response_x ? widthRadio : 1f;
		scale.y = m_response_y ? widthRadio : 1f;
		scale.z = m_response_z ? widthRadio : 1f;
		gameObject.transform.localScale = scale;
	}
}
