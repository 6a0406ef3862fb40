using UnityEngine;

/// <summary>
/// A tip panel showing m_text on its label.
/// </summary>
public class tipsPanelController : MonoBehaviour
{
	public UILabel m_label;
	public string m_text = string.Empty;

	void Awake()
	{
		// The controller may sit on the label itself.
		if (null == m_label)
		{
			m_label = GetComponent<UILabel>();
		}
	}

	void Update()
	{
		if (null != m_label)
		{
			m_label.text = m_text;
		}
	}
}
