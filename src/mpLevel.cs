/*
 * Draws one stage tile on the push-map: locked, open, or passed with stars and a bonus badge, plus
 * a path sprite back to the stage that unlocks it. init reads the record and stage data from
 * mpDataLib. reInit repeats it for the stored id after records change, and a click opens the stage
 * info panel for this id.
 */
using UnityEngine;

public class mpLevel : MonoBehaviour
{
	private uint m_stageId;
	public UISprite m_pathSprite;
	public UISprite m_lockSprite;
	public UISprite m_bonusSprite;
	public UISprite m_passedSprite;
	public GameObject m_starsGO;
	public UISprite[] m_starSprites;
	
	public void init(uint id)
	{
		m_stageId = id;
		mpDataLib.Record record = mpDataLib.getInstance().m_recordDic[id];
		if (record.m_locked == true)
		{
			// Turning off the collider stops locked tiles from receiving OnClick.
			collider.enabled = false;
			m_lockSprite.enabled = true;
			m_bonusSprite.enabled = false;
			m_passedSprite.enabled = false;

			m_starsGO.SetActive(false);
		}
		else if (record.m_passed == false)
		{
			collider.enabled = true;
			m_lockSprite.enabled = false;
			m_bonusSprite.enabled = false;
			m_passedSprite.enabled = true;
			
			m_starsGO.SetActive(false);
		}
		else
		{
			collider.enabled = true;
			m_lockSprite.enabled = false;
			m_passedSprite.enabled = true;
			
			// All-master takes priority over all-combo when both are set; with a badge shown, the
			// stars sit higher, at y 60 instead of 45.
			if (record.m_allMaster == true)
			{
				m_bonusSprite.enabled = true;
				m_bonusSprite.spriteName = "map_master";
				m_bonusSprite.MakePixelPerfect();
				m_starsGO.transform.localPosition = new Vector3(0, 60, 0);
			}
			else if (record.m_allCombo == true)
			{
				m_bonusSprite.enabled = true;
				m_bonusSprite.spriteName = "map_allcombo";
				m_bonusSprite.MakePixelPerfect();
				m_starsGO.transform.localPosition = new Vector3(0, 60, 0);
			}
			else
			{
				m_bonusSprite.enabled = false;
				m_starsGO.transform.localPosition = new Vector3(0, 45, 0);
			}
			
			// Star layouts: one centred, two at x ±15, three in a shallow arc; any other value
			// leaves the star sprites as they were.
			if (record.m_star == 1)
			{
				m_starSprites[0].enabled = true;
				m_starSprites[1].enabled = false;
				m_starSprites[2].enabled = false;
				m_starSprites[0].transform.localPosition = Vector3.zero;
			}
			else if (record.m_star == 2)
			{
				m_starSprites[0].enabled = true;
				m_starSprites[1].enabled = true;
				m_starSprites[2].enabled = false;
				m_starSprites[0].transform.localPosition = Vector3.left * 15;
				m_starSprites[1].transform.localPosition = Vector3.right * 15;
			}
			else if (record.m_star == 3)
			{
				m_starSprites[0].enabled = true;
				m_starSprites[1].enabled = true;
				m_starSprites[2].enabled = true;
				m_starSprites[0].transform.localPosition = new Vector3(-28 ,-2.0f, 0);
				m_starSprites[1].transform.localPosition = new Vector3(0, 0, 0);
				m_starSprites[2].transform.localPosition = new Vector3(28 ,-2.0f, 0);
			}
		}
		
		m_pathSprite.enabled = false;
		// The path is drawn only for unlocked tiles whose stage has a predecessor.
		if (m_lockSprite.enabled == false)
		{
			mpDataLib.Stage stage = mpDataLib.getInstance().prevStage(id);
			if (stage != null)
			{
				mpDataLib.Stage data = mpDataLib.getInstance().m_stageDic[id];
				m_pathSprite.enabled = true;
				Vector3 scale = m_pathSprite.transform.localScale;
				// The path is stretched along y to the distance between the two stage positions.
				scale.y = Vector2.Distance(data.m_position, stage.m_position);
				m_pathSprite.transform.localScale  = scale;
				// Vector2.Angle is unsigned, from 0 to 180, so the side comes from x. With this
				// stage at (0, 0) and the predecessor at (-100, 0), the angle is 90 and the z
				// rotation is 90. With the predecessor at (100, 0), the z rotation is 270. Either
				// way the path's up axis turns toward the predecessor.
				float angle = Vector2.Angle(Vector2.up, stage.m_position - data.m_position);
				if (stage.m_position.x < data.m_position.x)
				{
					m_pathSprite.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
				}
				else
				{
					m_pathSprite.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 360.0f - angle);
				}
			}
		}
	}
	
	public void reInit()
	{
		init(m_stageId);
	}
	
	void OnClick()
	{
		mpStageInfoController info = PanelManager.instance.ShowPanel("Challenge/PushMap/StageInfoPanel").GetComponent<mpStageInfoController>();
		info.transform.localPosition = new Vector3(0, 0, DepthDef.STAGE_INFO_PANEL);
		info.init(m_stageId);
	}
}
