using UnityEngine;

/// <summary>
/// Sets the rank caption from localisation once at start.
/// </summary>
public class dgUIResultRankController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		UILabel uiLabel = GetComponent< UILabel >();
		uiLabel.text = gLocalization.UI_RANK;
	}
}
