using System;
using System.Collections.Generic;

/// <summary>
/// Named events between panels: listeners register per event name and receive the two arguments
/// given to DispatchEvent.
/// </summary>
public class EventCenter
{
	private static EventCenter sInstance = null;

	private Dictionary<string, List<Action<object, object>>> m_listeners = new Dictionary<string, List<Action<object, object>>>();

	public static EventCenter Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new EventCenter();
			}
			return sInstance;
		}
	}

	public void AddEventListener(string eventName, Action<object, object> listener)
	{
		List<Action<object, object>> list;
		if (!m_listeners.TryGetValue(eventName, out list))
		{
			list = new List<Action<object, object>>();
			m_listeners.Add(eventName, list);
		}
		list.Add(listener);
	}

	public void RemoveEventListener(string eventName, Action<object, object> listener)
	{
		List<Action<object, object>> list;
		if (m_listeners.TryGetValue(eventName, out list))
		{
			list.Remove(listener);
		}
	}

	/// <summary>
	/// Calls every listener of the event in the order they were added. Listeners that add or remove
	/// listeners while being called change only later dispatches.
	/// </summary>
	public void DispatchEvent(string eventName, object sender = null, object data = null)
	{
		List<Action<object, object>> list;
		if (!m_listeners.TryGetValue(eventName, out list))
		{
			return;
		}
		foreach (Action<object, object> listener in list.ToArray())
		{
			listener(sender, data);
		}
	}
}
