using UnityEngine;

/// <summary>
/// Input that reads the same from a mouse and from a touch screen.
/// </summary>
public class GameInput
{
	/// <summary>
	/// True on the frame a key, a mouse button or a finger went down.
	/// </summary>
	public static bool anyKeyDown
	{
		get
		{
			return Input.anyKeyDown || GetMouseButtonDown(0);
		}
	}

	/// <summary>
	/// True on the frame the mouse button went down; for button 0 also on the frame the first finger
	/// touched the screen.
	/// </summary>
	public static bool GetMouseButtonDown(int button)
	{
		if (Input.GetMouseButtonDown(button))
		{
			return true;
		}
		return button == 0 && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
	}

	/// <summary>
	/// Whether a ray from the mouse position through the camera hits the object, or one of its
	/// children, on the given layer.
	/// </summary>
	public static bool hitObject(Transform target, int layer, Camera camera)
	{
		if (target == null || camera == null)
		{
			return false;
		}

		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (!Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << layer))
		{
			return false;
		}

		for (Transform t = hit.transform; t != null; t = t.parent)
		{
			if (t == target)
			{
				return true;
			}
		}
		return false;
	}
}
