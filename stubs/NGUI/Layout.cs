// Stand-in for the NGUI plug-in: panels and layout (UIPanel, UIDrawCall, UIGrid, UITable, UIDraggablePanel, UICenterOnChild, UIViewport).
// Sizes come from the widgets (see UIWidget.relativeSize) and transforms (position and scale;
// rotation is not taken into account).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}

// The root of a group of widgets. clipRange is the visible window in the panel's own space:
// centre (x, y) and size (z, w).
public class UIPanel : MonoBehaviour
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 clipRange = Vector4.zero;
	public Vector2 clipSoftness = new Vector2(40f, 40f);
	public float alpha = 1f;
}

// The box the active widgets under a transform take up, in the space of another transform.
internal struct WidgetBounds
{
	public bool valid;
	public Vector3 min;
	public Vector3 max;

	public Vector3 size
	{
		get { return max - min; }
	}

	void Add(Vector3 p)
	{
		if (!valid)
		{
			valid = true;
			min = p;
			max = p;
			return;
		}
		min = Vector3.Min(min, p);
		max = Vector3.Max(max, p);
	}

	// A point in t's space carried up to root's space (root itself excluded).
	internal static Vector3 ToRoot(Transform t, Transform root, Vector3 p)
	{
		while (t != null && t != root)
		{
			p = Vector3.Scale(p, t.localScale) + t.localPosition;
			t = t.parent;
		}
		return p;
	}

	// The widgets under content (content included), in root's space.
	internal static WidgetBounds Of(Transform root, Transform content)
	{
		WidgetBounds b = new WidgetBounds();
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			Vector2 size = w.relativeSize;
			float x0, x1, y0, y1;
			switch (w.pivot)
			{
				case UIWidget.Pivot.TopLeft:
				case UIWidget.Pivot.Left:
				case UIWidget.Pivot.BottomLeft:
					x0 = 0f; x1 = size.x;
					break;
				case UIWidget.Pivot.TopRight:
				case UIWidget.Pivot.Right:
				case UIWidget.Pivot.BottomRight:
					x0 = -size.x; x1 = 0f;
					break;
				default:
					x0 = -0.5f * size.x; x1 = 0.5f * size.x;
					break;
			}
			switch (w.pivot)
			{
				case UIWidget.Pivot.TopLeft:
				case UIWidget.Pivot.Top:
				case UIWidget.Pivot.TopRight:
					y0 = -size.y; y1 = 0f;
					break;
				case UIWidget.Pivot.BottomLeft:
				case UIWidget.Pivot.Bottom:
				case UIWidget.Pivot.BottomRight:
					y0 = 0f; y1 = size.y;
					break;
				default:
					y0 = -0.5f * size.y; y1 = 0.5f * size.y;
					break;
			}
			b.Add(ToRoot(w.transform, root, new Vector3(x0, y0, 0f)));
			b.Add(ToRoot(w.transform, root, new Vector3(x1, y1, 0f)));
		}
		return b;
	}
}

// Lays out its children in cells of cellWidth x cellHeight, left to right then down (Horizontal) or
// top to bottom then right (Vertical), maxPerLine to a line (0: one line); in name order if sorted.
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;

	bool mStarted = false;

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Before the grid has started this only asks for a layout at the start.
	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		int x = 0, y = 0;
		foreach (Transform t in UITable.Children(transform, sorted, hideInactive))
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null)
			drag.UpdateScrollbars(true);
	}
}

// Lays out its children by the size of their widgets: columns to a row (0: one row), each column
// as wide as its widest child and each row as high as its highest, padding around every child,
// rows going down (or up); in name order if sorted.
public class UITable : MonoBehaviour
{
	public enum Direction
	{
		Down,
		Up,
	}

	public delegate void OnReposition();

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public bool keepWithinPanel = false;
	public OnReposition onReposition;

	bool mStarted = false;

	internal static List<Transform> Children(Transform parent, bool sorted, bool hideInactive)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform t = parent.GetChild(i);
			if (t != null && (!hideInactive || t.gameObject.activeSelf))
				list.Add(t);
		}
		if (sorted)
			list = list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
		return list;
	}

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Before the table has started this only asks for a layout at the start.
	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}
		List<Transform> list = Children(transform, sorted, hideInactive);
		int n = list.Count;
		if (n > 0)
		{
			int cols = columns > 0 ? columns : n;
			int rows = (n + cols - 1) / cols;
			WidgetBounds[] bounds = new WidgetBounds[n];
			float[] colWidth = new float[cols];
			float[] rowHeight = new float[rows];
			for (int i = 0; i < n; i++)
			{
				// the child's box relative to its own position, with its scale applied
				WidgetBounds b = WidgetBounds.Of(transform, list[i]);
				if (!b.valid)
				{
					b.valid = true;
					b.min = list[i].localPosition;
					b.max = b.min;
				}
				b.min -= list[i].localPosition;
				b.max -= list[i].localPosition;
				bounds[i] = b;
				colWidth[i % cols] = System.Math.Max(colWidth[i % cols], b.size.x);
				rowHeight[i / cols] = System.Math.Max(rowHeight[i / cols], b.size.y);
			}

			float yOffset = 0f;
			for (int r = 0; r < rows; r++)
			{
				float xOffset = 0f;
				for (int c = 0; c < cols; c++)
				{
					int i = r * cols + c;
					if (i >= n)
						break;
					Transform t = list[i];
					WidgetBounds b = bounds[i];
					Vector3 pos = t.localPosition;
					pos.x = xOffset + padding.x - b.min.x;
					if (direction == Direction.Down)
						pos.y = -(yOffset + padding.y) - b.max.y;
					else
						pos.y = yOffset + padding.y - b.min.y;
					t.localPosition = pos;
					xOffset += colWidth[c] + padding.x * 2f;
				}
				yOffset += rowHeight[r] + padding.y * 2f;
			}
		}

		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null)
			drag.UpdateScrollbars(true);
		if (onReposition != null)
			onReposition();
	}
}

// A clipped panel whose content scrolls: the panel moves and its clipRange moves the other way, so
// the window stays put on screen while the content under it shifts. There is no dragging here;
// the game scrolls it with MoveRelative and ResetPosition.
public class UIDraggablePanel : IgnoreTimeScale
{
	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}

	public enum ShowCondition
	{
		Always,
		OnlyIfNeeded,
		WhenDragging,
	}

	public delegate void OnDragFinished();

	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public Vector3 scale = new Vector3(1f, 1f, 0f);     // the axes the content may move along
	public Vector2 relativePositionOnReset = Vector2.zero;
	public bool repositionClipping = false;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public OnDragFinished onDragFinished;

	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
				mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	void Start()
	{
		UpdateScrollbars(true);
	}

	void LateUpdate()
	{
		if (repositionClipping)
		{
			repositionClipping = false;
			SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
		}
	}

	// The visible window in the panel's space: centre and half sizes (softness taken off).
	bool GetView(out Vector4 clip, out float halfWidth, out float halfHeight)
	{
		clip = Vector4.zero;
		halfWidth = halfHeight = 0f;
		UIPanel p = panel;
		if (p == null)
			return false;
		clip = p.clipRange;
		if (clip.z <= 0f || clip.w <= 0f)
			return false;
		halfWidth = clip.z * 0.5f;
		halfHeight = clip.w * 0.5f;
		if (p.clipping == UIDrawCall.Clipping.SoftClip)
		{
			halfWidth = System.Math.Max(0f, halfWidth - p.clipSoftness.x);
			halfHeight = System.Math.Max(0f, halfHeight - p.clipSoftness.y);
		}
		return true;
	}

	WidgetBounds ContentBounds()
	{
		return WidgetBounds.Of(transform, transform);
	}

	// Moves the content by relative (in the parent's space) under a window that stays where it is.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		UIPanel p = panel;
		if (p != null)
		{
			Vector4 clip = p.clipRange;
			clip.x -= relative.x;
			clip.y -= relative.y;
			p.clipRange = clip;
		}
		UpdateScrollbars(false);
	}

	// Scrolls so that the window shows the point (x, y) of the content's scroll range: (0, 0) puts
	// the content's top left corner in the window's top left corner, (1, 1) the bottom right.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Vector4 clip;
		float hw, hh;
		WidgetBounds b = ContentBounds();
		if (!b.valid || !GetView(out clip, out hw, out hh))
			return;
		float left = b.min.x + hw, right = b.max.x - hw;
		float top = b.max.y - hh, bottom = b.min.y + hh;
		float cx = left + (right - left) * x;
		float cy = top + (bottom - top) * y;

		Vector3 pos = transform.localPosition;
		if (scale.x != 0f)
		{
			pos.x += clip.x - cx;
			clip.x = cx;
		}
		if (scale.y != 0f)
		{
			pos.y += clip.y - cy;
			clip.y = cy;
		}
		transform.localPosition = pos;
		panel.clipRange = clip;
		if (updateScrollbars)
			UpdateScrollbars(false);
	}

	// Back to the start of the content (relativePositionOnReset of the scroll range).
	public void ResetPosition()
	{
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
	}

	// Sets the scroll bars from where the window is over the content.
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (horizontalScrollBar == null && verticalScrollBar == null)
			return;
		Vector4 clip;
		float hw, hh;
		WidgetBounds b = ContentBounds();
		if (!b.valid || !GetView(out clip, out hw, out hh))
			return;
		if (horizontalScrollBar != null)
			SetBar(horizontalScrollBar, b.max.x - b.min.x, hw * 2f, (clip.x - hw) - b.min.x);
		if (verticalScrollBar != null)
			SetBar(verticalScrollBar, b.max.y - b.min.y, hh * 2f, b.max.y - (clip.y + hh));
	}

	static void SetBar(UIScrollBar bar, float content, float view, float offset)
	{
		if (content <= 0f)
		{
			bar.barSize = 1f;
			bar.scrollValue = 0f;
			return;
		}
		bar.barSize = view / content;
		float range = content - view;
		bar.scrollValue = range > 0f ? offset / range : 0f;
	}
}

// Scrolls the draggable panel above so that the child of this object nearest the window's centre
// sits in the centre (when enabled and on Recenter).
public class UICenterOnChild : MonoBehaviour
{
	GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	void OnEnable()
	{
		Recenter();
	}

	public void Recenter()
	{
		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag == null || drag.panel == null)
			return;
		Vector4 clip = drag.panel.clipRange;
		Transform best = null;
		Vector3 bestPos = Vector3.zero;
		float bestDistance = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf)
				continue;
			Vector3 p = WidgetBounds.ToRoot(t, drag.transform, Vector3.zero);
			float dx = p.x - clip.x, dy = p.y - clip.y;
			float d = dx * dx + dy * dy;
			if (d < bestDistance)
			{
				bestDistance = d;
				best = t;
				bestPos = p;
			}
		}
		if (best == null)
			return;
		mCenteredObject = best.gameObject;
		Vector3 move = new Vector3(drag.scale.x != 0f ? clip.x - bestPos.x : 0f, drag.scale.y != 0f ? clip.y - bestPos.y : 0f, 0f);
		drag.MoveRelative(move);
	}
}

// Would fit sourceCamera's view between topLeft and bottomRight; cameras draw nothing here, so it
// only keeps its settings.
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
}
