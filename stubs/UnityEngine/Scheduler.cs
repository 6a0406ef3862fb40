// Stand-in for the Unity engine: the pending Invokes and running coroutines, advanced by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scheduler
	{
		sealed class PendingInvoke
		{
			public MonoBehaviour owner;
			public string methodName;
			public double due;
			public float repeatRate;   // < 0: once
			public bool cancelled;
		}

		static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

		// ---- Invoke ----

		public static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			PendingInvoke p = new PendingInvoke();
			p.owner = owner;
			p.methodName = methodName;
			p.due = Time.s_time + Math.Max(0f, time);
			p.repeatRate = repeatRate;
			s_invokes.Add(p);
		}

		public static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			foreach (PendingInvoke p in s_invokes)
			{
				if (!p.cancelled && ReferenceEquals(p.owner, owner) && p.methodName == methodName)
					return true;
			}
			return false;
		}

		public static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			foreach (PendingInvoke p in s_invokes)
			{
				if (ReferenceEquals(p.owner, owner) && (methodName == null || p.methodName == methodName))
					p.cancelled = true;
			}
		}

		// The Invokes that are due, each at most once this frame. Added during this pass: next frame.
		public static void RunInvokes()
		{
			int count = s_invokes.Count;
			for (int i = 0; i < count; i++)
			{
				PendingInvoke p = s_invokes[i];
				if (p.cancelled || p.due > Time.s_time + 1e-6)
					continue;
				if (Object.IsDead(p.owner))
				{
					p.cancelled = true;
					continue;
				}
				// A repeat rate of zero or less runs only once here, whereas Unity's
				// InvokeRepeating throws for a rate that small.
				if (p.repeatRate > 0f)
					p.due += p.repeatRate;
				else
					p.cancelled = true;
				MethodInfo method = Messages.FindMethod(p.owner.GetType(), p.methodName, false);
				if (method == null)
				{
					Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.methodName + " couldn't be called.");
					continue;
				}
				Messages.Call(p.owner, method, null);
			}
			s_invokes.RemoveAll(p => p.cancelled);
		}

		// ---- coroutines ----

		public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			c.Step();
			if (!c.m_done)
				s_coroutines.Add(c);
			return c;
		}

		public static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value, bool hasValue)
		{
			MethodInfo method = Messages.FindCoroutineMethod(owner.GetType(), methodName, hasValue);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)method.Invoke(owner, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			return StartCoroutine(owner, routine, methodName);
		}

		// All of the owner's coroutines, or those started by that name, or that routine.
		public static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine)
		{
			foreach (Coroutine c in s_coroutines)
			{
				if (!ReferenceEquals(c.m_owner, owner))
					continue;
				if (methodName != null && c.m_methodName != methodName)
					continue;
				if (routine != null && !ReferenceEquals(c.m_routine, routine))
					continue;
				c.m_done = true;
			}
		}

		// Resumes every coroutine whose wait is over; those of destroyed or inactive objects stop.
		public static void RunCoroutines()
		{
			int count = s_coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine c = s_coroutines[i];
				if (c.m_done)
					continue;
				if (Object.IsDead(c.m_owner) || !c.m_owner.gameObject.activeInHierarchy)
				{
					c.m_done = true;
					continue;
				}
				if (c.IsReady())
					c.Step();
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		public static void Clear()
		{
			foreach (Coroutine c in s_coroutines)
				c.m_done = true;
			s_coroutines.Clear();
			s_invokes.Clear();
		}
	}
}
