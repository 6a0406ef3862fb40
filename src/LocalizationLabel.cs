/*
 * Sets the sibling UILabel's text from LanguageUtil for m_key on Start, on every editor frame
 * outside play mode, and once whenever m_responseNow is ticked.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LocalizationLabel : MonoBehaviour {

	public string m_key;

	public bool m_responseNow;

	public bool m_isResponseOnStart = true;
	
	void Start () {
		if (m_isResponseOnStart) {
			response ();
		}
	}

	void Update(){
		if(Application.isEditor && !Application.isPlaying){
			response();
		}
		if(m_responseNow){
			m_responseNow = false;
			response();
		}
	}

	public void response(){
		UILabel label = this.GetComponent<UILabel> ();
		if (null != label) {
			label.text = LanguageUtil.getText (m_key);
		}
	}
}
