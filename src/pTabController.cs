/*
 * Links a tab button to its panel and list type.
 */
using UnityEngine;

public class pTabController : MonoBehaviour
{
	public GameObject m_panel;
	public pMananger.PersonalListType thisType;

}
