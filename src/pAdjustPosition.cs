/*
 * Scales chosen axes of a position by the screen-width ratio. The component rewrites its own local
 * position from m_position. The static response does the same to a given vector and returns the
 * result.
 */
using UnityEngine;

[ExecuteInEditMode]
public class pAdjustPosition : MonoBehaviour
{
	public bool m_response;
	public bool m_isResponseOnStart = true;
	public bool m_response_x = true;
	public bool m_response_y = false;
	public bool m_response_z = false;
	public Vector3 m_position = Vector3.zero;
	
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
		// Every axis is overwritten from m_position, so an axis that is not scaled still resets to
		// m_position rather than keeping its current value.
		pos.x = m_response_x ? widthRadio * m_position.x : m_position.x;
		pos.y = m_response_y ? widthRadio * m_position.y : m_position.y;
		pos.z = m_response_z ? widthRadio * m_position.z : m_position.z;
		gameObject.transform.localPosition = pos;
	}
	
	/// <summary>
	/// Unlike the component, this defaults to scaling no axis. Vector3 is a value type, so the
	/// caller's vector is left unchanged.
	/// </summary>
	public static Vector3 response(Vector3 pos, bool xResponse = false, bool yResponse = false, bool zResponse = false)
	{
        float screenWidthReal = 750f * Screen.width / Screen.height;
		float widthRadio = screenWidthReal / 1250;
		
		if (widthRadio > 1)
			widthRadio = 1;

		Vector3 tmpPos = pos;
		tmpPos.x = xResponse ? widthRadio * tmpPos.x : tmpPos.x;
		tmpPos.y = yResponse ? widthRadio * tmpPos.y : tmpPos.y;
		tmpPos.z = zResponse ? widthRadio * tmpPos.z : tmpPos.z;
		return tmpPos;
	}
}
