/*
 * Narrows a UIPanel's clip width and moves its x position by the screen-width ratio, with the same
 * Start, editor and m_response triggers as pAdjustLabel.
 */
using UnityEngine;

[ExecuteInEditMode]
public class pAdjustPanel : MonoBehaviour
{
	public bool m_response;
	public bool m_isResponseOnStart = true;
	public float m_panel_offset;
	public float m_panel_width;
	public float m_position_x;
	public float m_position_offset;
	
	void Start ()
	{
		if(m_isResponseOnStart)
			response();
	}
	
	void Update ()
	{
		if (Application.isEditor && !Application.isPlaying )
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
		
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		Vector4 vec = panel.clipRange;
		vec.z = m_panel_width * widthRadio;
		// Centring the clip at half its width plus m_panel_offset keeps its left edge at
		// m_panel_offset. For example, width 1000 at ratio 0.8 gives z = 800 and x = 400 + offset.
		vec.x = vec.z / 2f + m_panel_offset;
		panel.clipRange = vec;
		
		Vector3 pos = gameObject.transform.localPosition;
		// Only the base x is scaled; m_position_offset is added unscaled.
		pos.x = m_position_x * widthRadio + m_position_offset;
		gameObject.transform.localPosition = pos;
	}
}
