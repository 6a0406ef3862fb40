/*
 * Sets local x to m_x times the screen-width ratio and keeps y and z. It uses the same Start,
 * editor and m_response triggers as the other pAdjust scripts.
 */
using UnityEngine;

[ExecuteInEditMode]
public class pAdjustPositionCenter : MonoBehaviour
{
	public bool m_response;
	public bool m_isResponseOnStart = true;
	public float m_x;
	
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
	
	void response() 
	{
        float screenWidthReal = 750f * Screen.width / Screen.height;
		float widthRadio = screenWidthReal / 1250f;
		
		if (widthRadio > 1)
			widthRadio = 1;
		
		Vector3 pos = gameObject.transform.localPosition;
		pos.x	= m_x * widthRadio;
		gameObject.transform.localPosition = pos;
	}
}
