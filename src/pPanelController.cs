/*
 * Switches the profile page's tabs. A click shows the panel of every tab button whose name matches
 * the clicked object, hides the rest, and sets pMananger's list type before refreshing and
 * resetting buttons.
 */
using System;
using UnityEngine;

public class pPanelController : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	private void OnClick(GameObject gameObject)
	{
		UIButtonBackground [] uIButtonBackground = this.GetComponentsInChildren<UIButtonBackground> ();
		foreach (UIButtonBackground bg in uIButtonBackground) {
			if (bg.name.Equals(gameObject.name)) {
				bg.GetComponent<pTabController> ().m_panel.gameObject.SetActive(true);
				pMananger.instance.curListType = bg.GetComponent<pTabController>().thisType;
				pMananger.instance.CreateRoleInfo();
			}
			else{
				bg.GetComponent<pTabController>().m_panel.gameObject.SetActive(false);
			}
		}
		pMananger.instance.ResetButtons();
	}
}
