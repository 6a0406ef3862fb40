// Stand-in for the Unity engine: Transform, the object tree and local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		Vector3 m_localPosition = new Vector3(0f, 0f, 0f);
		Quaternion m_localRotation = new Quaternion(0f, 0f, 0f, 1f);
		Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		// ---- tree ----

		// Re-parents and keeps the local values as they are.
		public Transform parent
		{
			get { return m_parent; }
			// Unity's parent setter keeps the world position, rotation and scale and changes the
			// local values to match. This stub keeps the local values instead, so the object moves
			// in world space whenever the parent changes.
			set { SetParentKeepLocal(value); }
		}

		void SetParentKeepLocal(Transform newParent)
		{
			if (ReferenceEquals(newParent, m_parent))
				return;
			for (Transform t = newParent; t != null; t = t.m_parent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("Cannot make " + name + " a child of its own child.");
					return;
				}
			}
			GameObject go = gameObject;
			if (m_parent != null)
				m_parent.m_children.Remove(this);
			else
				EngineHost.RemoveRoot(go);
			m_parent = newParent;
			if (newParent != null)
				newParent.m_children.Add(this);
			else
				EngineHost.AddRoot(go);
			EngineHost.Refresh(go);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null)
					t = t.m_parent;
				return t;
			}
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent)
			{
				if (ReferenceEquals(t, parent))
					return true;
			}
			return false;
		}

		public void DetachChildren()
		{
			// Each child goes through the parent setter, so it also keeps its local values rather
			// than its world values.
			foreach (Transform child in m_children.ToArray())
				child.parent = null;
		}

		// "a/b/c" below this transform, active or not.
		public Transform Find(string name)
		{
			string[] path = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			return Match(path, 0);
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		Transform Match(string[] path, int index)
		{
			if (index == path.Length)
				return this;
			foreach (Transform child in m_children)
			{
				if (child.name != path[index])
					continue;
				Transform found = child.Match(path, index + 1);
				if (found != null)
					return found;
			}
			return null;
		}

		// foreach over a Transform yields its children (a snapshot, so the loop may re-parent or destroy them).
		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}

		// ---- local values ----

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		// ---- world values (parent's world composed with the local position, rotation and scale) ----

		public Vector3 position
		{
			get
			{
				if (m_parent == null)
					return m_localPosition;
				return m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, m_localPosition);
			}
			set
			{
				if (m_parent == null)
				{
					m_localPosition = value;
					return;
				}
				Vector3 local = Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
				m_localPosition = Div(local, m_parent.lossyScale);
			}
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		// ---- movement ----

		// Rotates by Euler angles about the local axes.
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// Moves along the local axes.
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		// Turns so that forward points at the point, keeping the world up.
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 f = worldPosition - position;
			if (f.sqrMagnitude < 1e-12f)
				return;
			rotation = Quaternion.LookRotation(f, Vector3.up);
		}

		// Component-wise, a zero divisor giving 0 (a zero scale).
		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}
}
