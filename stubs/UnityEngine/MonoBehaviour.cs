// Stand-in for the Unity engine: MonoBehaviour, the base of game scripts (Invoke, coroutines, lifecycle state).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// lifecycle state, driven by EngineHost
		internal bool m_awoken;        // Awake has run
		internal bool m_enableSent;    // OnEnable has run and OnDisable not yet
		internal bool m_started;       // Start has run
		internal bool m_hooksFound;
		internal Action m_fixedUpdate, m_update, m_lateUpdate;
		internal Action m_onGUI;     // OnGUI, run once a frame after LateUpdate (nothing is drawn)

		public void Invoke(string methodName, float time)
		{
			Scheduler.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scheduler.AddInvoke(this, methodName, time, repeatRate);
		}

		public bool IsInvoking(string methodName)
		{
			return Scheduler.IsInvoking(this, methodName);
		}

		public void CancelInvoke()
		{
			Scheduler.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Scheduler.CancelInvoke(this, methodName);
		}

		// The first step runs at once, up to the first yield.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scheduler.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Scheduler.StartCoroutine(this, methodName, null, false);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return Scheduler.StartCoroutine(this, methodName, value, true);
		}

		public void StopCoroutine(string methodName)
		{
			Scheduler.StopCoroutines(this, methodName, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Scheduler.StopCoroutines(this, null, routine);
		}

		public void StopAllCoroutines()
		{
			Scheduler.StopCoroutines(this, null, null);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
