// Stand-in for the Unity engine: Physics queries, answered by the host through EngineHost.RaycastHook.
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

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask);
		}
	}
}
