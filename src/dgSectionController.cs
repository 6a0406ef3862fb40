using System.Collections;
using UnityEngine;

/// <summary>
/// One section of the rhythm-gesture chart on screen: its prompts ride together from where the
/// manager puts the section (the left edge) to the target line, so that a prompt with offset t
/// reaches the target t seconds after the section's charted StartTime. The section removes itself
/// once every prompt has been judged or missed.
/// </summary>
public class dgSectionController : MonoBehaviour
{
	public dgGestureController m_prefab_ges;

	private dgSection m_section;
	private ArrayList m_gestures = new ArrayList();
	private ArrayList m_offsets = new ArrayList();
	private ArrayList m_results = new ArrayList();

	private float m_startX;
	private float m_speed;

	public void initWithSection(dgSection sec, DanceMode mode)
	{
		m_section = sec;
		foreach (dgGesture gesture in sec.m_gestureList)
		{
			// A key of unknown difficulty has no type and gets no prompt.
			if (gesture.m_type == GestureType.kNone)
			{
				continue;
			}
			dgGestureController ges = Instantiate(m_prefab_ges) as dgGestureController;
			ges.transform.parent = transform;
			ges.transform.localPosition = Vector3.zero;
			ges.transform.localScale = new Vector3(dgDefine.GESTURE_SIZE, dgDefine.GESTURE_SIZE, 1f);
			ges.setSprite(gesture.m_type);
			m_gestures.Add(ges);
			m_offsets.Add(gesture.m_offsetTime);
		}
	}

	/// <summary>
	/// The manager sets the section's position after initWithSection, so the speed and the
	/// prompts' places are worked out here: the section covers the way to the target in its
	/// duration, and later prompts sit further back by offset times speed.
	/// </summary>
	void Start()
	{
		m_startX = transform.localPosition.x;
		m_speed = (dgDefine.GESTURE_TARGET_POS - m_startX) / m_section.m_duration;

		for (int i = 0; i < m_gestures.Count; i++)
		{
			dgGestureController ges = (dgGestureController)m_gestures[i];
			ges.transform.localPosition = new Vector3(-(float)m_offsets[i] * m_speed, 0f, 0f);
		}
	}

	void Update()
	{
		Vector3 pos = transform.localPosition;
		pos.x = m_startX + m_speed * (uTimer.instance.timer - m_section.m_startTime);
		transform.localPosition = pos;

		if (m_results.Count >= m_gestures.Count)
		{
			Destroy(gameObject);
		}
	}

	public void addResult(GestureResult result)
	{
		m_results.Add(result);
	}
}
