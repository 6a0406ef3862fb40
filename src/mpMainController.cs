/*
 * Fills the map with one mpLevel tile per progress record, placed at its stage's configured
 * position and one unit back in z.
 */
using System;
using UnityEngine;

public class mpMainController : MonoBehaviour
{
	public mpLevel m_prefab_level;
	public UIDraggablePanel m_listPanel;
	
	// Use this for initialization
	void Start ()
	{
		foreach (var stageId in mpDataLib.getInstance().m_recordDic.Keys)
		{
			mpLevel level = UnityEngine.Object.Instantiate(m_prefab_level) as mpLevel;
			level.transform.parent = m_listPanel.transform;
			level.transform.localScale = Vector3.one;
			// Record keys come only from stage ids, so this lookup finds a stage for every tile.
			level.transform.localPosition = ((Vector3)mpDataLib.getInstance().m_stageDic[stageId].m_position) + Vector3.back;
			level.init(stageId);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Editor-only shortcut: Space marks every stage unlocked and passed with three stars and
		// both badges, sets the high scores to zero, saves, and refreshes each tile.
		if (Application.isEditor)
		{
			if (Input.GetKeyDown(KeyCode.Space))
			{
				foreach (var i in mpDataLib.getInstance().m_recordDic.Values)
				{
					i.m_locked = false;
					i.m_passed = true;
					i.m_star = 3;
					i.m_allCombo = true;
					i.m_allMaster = true;
					i.m_hiScore = 0;
					i.m_hiCombo = 0;
					i.m_hiAccuracy = 0;
					i.m_isUpdate = false;
				}
				mpDataLib.getInstance().saveRecord();
				
				foreach (Transform t in m_listPanel.transform)
				{
					mpLevel level = t.GetComponent<mpLevel>();
					if (null != level)
					{
						level.reInit();
					}
				}
			}
		}
	}
}
