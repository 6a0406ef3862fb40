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
			get { return ToEuler(m_localRotation); }
			set { m_localRotation = FromEuler(value); }
		}

		// ---- world values (parent's world composed with the local position, rotation and scale) ----

		public Vector3 position
		{
			get
			{
				if (m_parent == null)
					return m_localPosition;
				return Add(m_parent.position, Rotate(m_parent.rotation, Mul(m_parent.lossyScale, m_localPosition)));
			}
			set
			{
				if (m_parent == null)
				{
					m_localPosition = value;
					return;
				}
				Vector3 local = Rotate(Inverse(m_parent.rotation), Sub(value, m_parent.position));
				m_localPosition = Div(local, m_parent.lossyScale);
			}
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : Mul(m_parent.rotation, m_localRotation); }
			set { m_localRotation = m_parent == null ? value : Mul(Inverse(m_parent.rotation), value); }
		}

		public Vector3 eulerAngles
		{
			get { return ToEuler(rotation); }
			set { rotation = FromEuler(value); }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Mul(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 forward
		{
			get { return Rotate(rotation, new Vector3(0f, 0f, 1f)); }
		}

		public Vector3 right
		{
			get { return Rotate(rotation, new Vector3(1f, 0f, 0f)); }
		}

		public Vector3 up
		{
			get { return Rotate(rotation, new Vector3(0f, 1f, 0f)); }
		}

		// ---- movement ----

		// Rotates by Euler angles about the local axes.
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_localRotation = Mul(m_localRotation, FromEuler(new Vector3(xAngle, yAngle, zAngle)));
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = AngleAxis(angle, axis);
			position = Add(point, Rotate(q, Sub(position, point)));
			rotation = Mul(q, rotation);
		}

		// Moves along the local axes.
		public void Translate(Vector3 translation)
		{
			position = Add(position, Rotate(rotation, translation));
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		// Turns so that forward points at the point, keeping the world up.
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 f = Sub(worldPosition, position);
			if (Dot(f, f) < 1e-12f)
				return;
			rotation = LookRotation(f, new Vector3(0f, 1f, 0f));
		}

		// ---- math on the value types (kept here so the tree does not lean on more of their API than it must) ----

		static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		static Vector3 Sub(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		static Vector3 Normalize(Vector3 v)
		{
			float len = (float)Math.Sqrt(Dot(v, v));
			return len < 1e-6f ? new Vector3(0f, 0f, 0f) : new Vector3(v.x / len, v.y / len, v.z / len);
		}

		static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n < 1e-12f)
				return new Quaternion(0f, 0f, 0f, 1f);
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v);
			t = new Vector3(2f * t.x, 2f * t.y, 2f * t.z);
			Vector3 c = Cross(u, t);
			return new Vector3(v.x + q.w * t.x + c.x, v.y + q.w * t.y + c.y, v.z + q.w * t.z + c.z);
		}

		static Quaternion AngleAxis(float degrees, Vector3 axis)
		{
			Vector3 n = Normalize(axis);
			double half = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		// Euler angles in degrees, applied z, then x, then y (the engine's order).
		internal static Quaternion FromEuler(Vector3 e)
		{
			double hx = e.x * Math.PI / 360.0, hy = e.y * Math.PI / 360.0, hz = e.z * Math.PI / 360.0;
			Quaternion qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
			Quaternion qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
			Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
			return Mul(Mul(qy, qx), qz);
		}

		internal static Vector3 ToEuler(Quaternion q)
		{
			double x = q.x, y = q.y, z = q.z, w = q.w;
			double m12 = 2.0 * (y * z - w * x);
			double ax, ay, az;
			if (Math.Abs(m12) < 0.999999)
			{
				ax = Math.Asin(-m12);
				ay = Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y));
				az = Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z));
			}
			else
			{
				ax = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
				ay = Math.Atan2(-2.0 * (x * z - w * y), 1.0 - 2.0 * (y * y + z * z));
				az = 0.0;
			}
			return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
		}

		static float Degrees(double radians)
		{
			double d = radians * 180.0 / Math.PI;
			d %= 360.0;
			if (d < 0)
				d += 360.0;
			double r = Math.Round(d);
			if (Math.Abs(d - r) < 1e-4)
				d = r;
			return d >= 360.0 ? 0f : (float)(d + 0.0);   // + 0.0 turns -0 into 0
		}

		static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			Vector3 f = Normalize(forward);
			Vector3 r = Normalize(Cross(up, f));
			if (Dot(r, r) < 0.5f)
				r = Normalize(Cross(new Vector3(1f, 0f, 0f), f));
			Vector3 u = Cross(f, r);
			// rows of the rotation matrix whose columns are r, u, f
			double m00 = r.x, m01 = u.x, m02 = f.x;
			double m10 = r.y, m11 = u.y, m12 = f.y;
			double m20 = r.z, m21 = u.z, m22 = f.z;
			double trace = m00 + m11 + m22;
			double qw, qx, qy, qz;
			if (trace > 0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s; qx = (m21 - m12) / s; qy = (m02 - m20) / s; qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s; qx = 0.25 * s; qy = (m01 + m10) / s; qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s; qx = (m01 + m10) / s; qy = 0.25 * s; qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s; qx = (m02 + m20) / s; qy = (m12 + m21) / s; qz = 0.25 * s;
			}
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
		}
	}
}
