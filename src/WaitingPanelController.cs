using UnityEngine;

namespace Util
{
	/// <summary>
	/// The waiting panel: shows m_text until it is hidden by hand or m_timeout seconds have passed.
	/// Its cancel button calls the function set by setEvent, or drops the server connection when no
	/// receiver was given.
	/// </summary>
	public class WaitingPanelController : MonoBehaviour
	{
		public UILabel m_label;
		public string m_text = string.Empty;
		public float m_timeout = 30f;

		private GameObject m_eventReceiver;
		private string m_eventFun = string.Empty;

		public void setEvent(GameObject eventReceiver, string eventFun)
		{
			m_eventReceiver = eventReceiver;
			m_eventFun = eventFun;
		}

		void Update()
		{
			if (null != m_label)
			{
				m_label.text = m_text;
			}

			m_timeout -= Time.deltaTime;
			if (m_timeout <= 0f)
			{
				enabled = false;
				PanelManager.instance.HidePanel(GetComponent<UIPanel>());
			}
		}

		void OnClickCancel(GameObject go)
		{
			if (null != m_eventReceiver && !string.IsNullOrEmpty(m_eventFun))
			{
				m_eventReceiver.SendMessage(m_eventFun);
			}
			else
			{
				GameMain.disconnect();
			}
			PanelManager.instance.HidePanel(GetComponent<UIPanel>());
		}
	}
}
