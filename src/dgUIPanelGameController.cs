/*
 * Builds the in-game input layer for the current dance mode. Awake registers the instance,
 * activates the panel tree and spawns one input manager prefab as a child. Normal mode gets the
 * tap manager, sized by uAdjustScale. Rhythm mode gets the gesture manager. Visual-pad mode places
 * its manager far off at 10000,10000. Romantic and appointment modes use zero scale. The three
 * vpGestureManager modes also spawn the ring-star prefab unparented at the scene root. A mode
 * outside these five spawns nothing.
 */
using UnityEngine;

public class dgUIPanelGameController : MonoBehaviour
{
	public dgGestureManager m_prefab_ges;
	public tpTapManager m_prefab_tap;
	public vpGestureManager m_prefab_vp;
	public vpGestureManager m_prefab_romantic;
	public vpGestureManager m_prefab_Appointment;
	public GameObject m_prefab_ringstar;
	
	
	public static dgUIPanelGameController sInstance = null;
	
	void Awake()
	{
		sInstance = this;
		gameObject.SetActiveRecursively(true);
		
		if (gStaticVarNew.instance.sDanceMode == DanceMode.kNormal)
		{
			tpTapManager tm = Instantiate(m_prefab_tap) as tpTapManager;
			tm.transform.parent = transform;
			tm.transform.localPosition = Vector3.zero;
			tm.transform.localScale = Vector3.one*uAdjustScale.scaleValue(1);
		}
		else if (gStaticVarNew.instance.sDanceMode == DanceMode.kRhythm)
		{
			dgGestureManager gm = Instantiate(m_prefab_ges) as dgGestureManager;
			gm.transform.parent = transform;
			gm.transform.localScale = Vector3.one;
		}
		else if (gStaticVarNew.instance.sDanceMode == DanceMode.kVisualPad)
		{
			vpGestureManager gm = Instantiate(m_prefab_vp) as vpGestureManager;
			gm.transform.parent = transform;
			gm.transform.localPosition = new Vector3(10000,10000,0);
			gm.transform.localScale = Vector3.one;
			Instantiate(m_prefab_ringstar);
		}
		else if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
		{
			vpGestureManager gm = Instantiate(m_prefab_romantic) as vpGestureManager;
			gm.transform.parent = transform;
			gm.transform.localPosition = Vector3.zero;
			gm.transform.localScale = Vector3.zero;
			Instantiate(m_prefab_ringstar);
		}
		else if (gStaticVarNew.instance.sDanceMode == DanceMode.kAppointment)
		{
			vpGestureManager gm = Instantiate(m_prefab_Appointment) as vpGestureManager;
			gm.transform.parent = transform;
			gm.transform.localPosition = Vector3.zero;
			gm.transform.localScale = Vector3.zero;
			Instantiate(m_prefab_ringstar);
		}
	}
}
