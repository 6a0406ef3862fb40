// Stand-in for the Unity engine: Physics queries, answered by the host through EngineHost.RaycastHook (a line cast also meets box colliders).
namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
		}

		// The hook's answer counts only when it lies within distance and its collider's layer is in layerMask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			System.Func<Ray, RaycastHit?> hook = EngineHost.RaycastHook;
			RaycastHit? answer = hook != null ? hook(ray) : null;
			if (!answer.HasValue)
				return false;
			RaycastHit hit = answer.Value;
			if (hit.distance > distance)
				return false;
			if (hit.collider != null && (layerMask & (1 << hit.collider.gameObject.layer)) == 0)
				return false;
			hitInfo = hit;
			return true;
		}

		// Besides the hook's answer, a line meets the enabled box colliders of the active objects on the
		// mask's layers: each box its size and centre make, scaled and placed as its object (not rotated);
		// the one met first from start.
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			if (Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask))
				return true;
			float nearest = float.MaxValue;
			foreach (GameObject root in EngineHost.Roots())
			{
				if (!root.activeInHierarchy)
					continue;
				foreach (BoxCollider box in root.GetComponentsInChildren<BoxCollider>())
				{
					if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0)
						continue;
					Vector3 scale = box.transform.lossyScale;
					Vector3 centre = box.transform.position + Vector3.Scale(scale, box.center);
					Vector3 half = Vector3.Scale(scale, box.size) * 0.5f;
					float enter = EnterBox(start, end - start, centre, half);
					if (enter >= 0f && enter < nearest)
					{
						nearest = enter;
						hitInfo = new RaycastHit(box, start + (end - start) * enter, Vector3.Distance(start, end) * enter);
					}
				}
			}
			return nearest != float.MaxValue;
		}

		// Where along start + t * delta (t in 0..1) the segment first is inside the box, or -1.
		static float EnterBox(Vector3 start, Vector3 delta, Vector3 centre, Vector3 half)
		{
			float enter = 0f, leave = 1f;
			float[] s = { start.x, start.y, start.z }, d = { delta.x, delta.y, delta.z };
			float[] c = { centre.x, centre.y, centre.z }, h = { Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z) };
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (Mathf.Abs(s[i] - c[i]) > h[i])
						return -1f;
					continue;
				}
				float t1 = (c[i] - h[i] - s[i]) / d[i], t2 = (c[i] + h[i] - s[i]) / d[i];
				enter = Mathf.Max(enter, Mathf.Min(t1, t2));
				leave = Mathf.Min(leave, Mathf.Max(t1, t2));
			}
			return enter <= leave ? enter : -1f;
		}
	}
}
