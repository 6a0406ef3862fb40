/*
 * Picks the in-game display for the current stage. Push-map stages judged by a counter get this
 * sprite-and-label indicator in place of the score display. Score and life conditions, and normal
 * play, keep the score display. Start chooses the sprite for the condition, and Update writes the
 * matching live value each frame.
 */
using UnityEngine;

public class mpInGameController : MonoBehaviour
{
	public UISprite m_sprite;
	public UILabel m_label;

	// Use this for initialization
	void Start ()
	{
		if (dgDefine.IsPushMap == true)
		{
			// Score and life conditions have no counter here, so the regular score display is
			// shown instead.
			if ((dgDefine.PushMapStage.m_passCondition == mpDataLib.PassCondition.kScore) ||
				(dgDefine.PushMapStage.m_passCondition == mpDataLib.PassCondition.kLife))
			{
				gameObject.SetActive(false);
				dgUIScoreController.sInstance.gameObject.SetActive(true);
			}
			else
			{
				gameObject.SetActive(true);
				dgUIScoreController.sInstance.gameObject.SetActive(false);

				// kNone matches none of these branches and leaves the sprite as the prefab set it.
				if (dgDefine.PushMapStage.m_passCondition == mpDataLib.PassCondition.kCombo)
				{
					m_sprite.spriteName = "combo";
				}
				else if (dgDefine.PushMapStage.m_passCondition == mpDataLib.PassCondition.kCritical)
				{
					m_sprite.spriteName = "critical";
				}
				else if (dgDefine.PushMapStage.m_passCondition == mpDataLib.PassCondition.kPerfect)
				{
					m_sprite.spriteName = "perfect";
				}
				else if (dgDefine.PushMapStage.m_passCondition == mpDataLib.PassCondition.kAccuracy)
				{
					m_sprite.spriteName = "rate";
				}
				else if (dgDefine.PushMapStage.m_passCondition == mpDataLib.PassCondition.kMissMore)
				{
					m_sprite.spriteName = "miss";
				}
				else if (dgDefine.PushMapStage.m_passCondition == mpDataLib.PassCondition.kMissLess)
				{
					m_sprite.spriteName = "miss2";
				}
				
				m_sprite.MakePixelPerfect();
				
				// After MakePixelPerfect, the sprite's x scale becomes the label's x position, so
				// the label's offset follows the sprite's width.
				Vector3 pos = m_label.transform.localPosition;
				pos.x = m_sprite.transform.localScale.x;
				m_label.transform.localPosition = pos;
			}
		}
		else
		{
			gameObject.SetActive(false);
			dgUIScoreController.sInstance.gameObject.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Runs only while this object is active, which Start allows only for the counter
		// conditions.
		switch (dgDefine.PushMapStage.m_passCondition)
		{
			case mpDataLib.PassCondition.kCombo:
				m_label.text = dgUIComboController.sInstance.m_max_PCombo.ToString();
				break;
			case mpDataLib.PassCondition.kScore:
				break;
			case mpDataLib.PassCondition.kAccuracy:
				// The "00.0%" format multiplies by 100, e.g. 0.953 shows as "95.3%".
				m_label.text = dgUIResultController.sInstance.ComputerPercisionRate ().ToString ("00.0%");
				break;
			case mpDataLib.PassCondition.kMissMore:
				m_label.text = dgUIResultController.sInstance.m_missNum.ToString ();
				break;
			case mpDataLib.PassCondition.kMissLess:
				m_label.text = dgUIResultController.sInstance.m_missNum.ToString ();
				break;
			case mpDataLib.PassCondition.kCritical:
				m_label.text = dgUIResultController.sInstance.m_criticalNum.ToString ();
				break;
			case mpDataLib.PassCondition.kPerfect:
				m_label.text = dgUIResultController.sInstance.m_perfectNum.ToString ();
				break;
			case mpDataLib.PassCondition.kLife:
				break;
		}
	}
}
