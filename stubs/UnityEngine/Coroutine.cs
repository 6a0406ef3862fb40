// Stand-in for the Unity engine: yield instructions (Coroutine, WaitForSeconds) and one running coroutine.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	// A running coroutine; yielding it from another coroutine waits until it finishes.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal readonly string m_methodName;   // when started by name
		internal bool m_done;

		object m_waitFor;        // what the last step yielded
		int m_yieldFrame;        // frame of the last step: nothing resumes in the same frame
		double m_resumeTime;     // for WaitForSeconds

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_owner = owner;
			m_routine = routine;
			m_methodName = methodName;
		}

		internal bool IsReady()
		{
			if (Time.frameCount <= m_yieldFrame)
				return false;
			if (m_waitFor is WaitForSeconds)
				return Time.s_time + 1e-6 >= m_resumeTime;
			WWW www = m_waitFor as WWW;
			if (www != null)
				return www.isDone;
			Coroutine nested = m_waitFor as Coroutine;
			if (nested != null)
				return nested.m_done;
			return true;   // null, ints and anything else: the next frame
		}

		// Runs the routine up to its next yield.
		internal void Step()
		{
			bool more;
			try
			{
				more = m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				m_done = true;
				return;
			}
			m_waitFor = m_routine.Current;
			m_yieldFrame = Time.frameCount;
			WaitForSeconds wait = m_waitFor as WaitForSeconds;
			if (wait != null)
				m_resumeTime = Time.s_time + wait.m_seconds;
		}
	}
}
