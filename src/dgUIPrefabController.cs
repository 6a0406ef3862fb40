/*
 * Shows a prefab counter on the UILabel of this same object, reached through the sInstance set in
 * Awake. Start blanks the label and AddPrefab counts up, while ShowPrefab and Reset zero the count
 * and write 'Prefab x 0'.
 */
using UnityEngine;

public class dgUIPrefabController : MonoBehaviour
{
	public int m_prefabNum = 0;
	private int m_mixPrefabNum = 0;
	
	// Use this for initialization
	void Start ()
	{
		HidePrefab();
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	public static dgUIPrefabController sInstance=null;
	void Awake()
	{
		sInstance = this;
	}
	
	public void AddPrefab()
	{
		m_prefabNum ++;
		// m_mixPrefabNum stays at 0 here, so any count above zero refreshes the label.
		if( m_prefabNum > m_mixPrefabNum )
		{
			refreshLabel();
		}
	}
	
	public void ShowPrefab()
	{
		m_prefabNum = 0;
		UILabel uiLabel = GetComponent< UILabel >();
		uiLabel.text = "Prefab x " + m_prefabNum.ToString();
	}
	
	public void HidePrefab()
	{
		UILabel uiLabel = GetComponent< UILabel >();
		uiLabel.text = string.Empty;
	}
	
	public void Reset()
	{
		m_prefabNum = 0;
		refreshLabel();
	}
	
	private void refreshLabel()
	{
		UILabel uiLabel = GetComponent< UILabel >();
		uiLabel.text = "Prefab x " + m_prefabNum.ToString();
	}
}
