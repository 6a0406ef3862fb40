using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class InvertoryTable : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	// Type of arrangement
	public Arrangement arrangement = Arrangement.Horizontal;

	// Maximum columns or rows
	public int maxPerLine = 0;
	
	// Horizontal or vertical cell size
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// Whether inactive children are skipped when repositioning
	public bool hideInactive = true;
	
	public bool bRepositionNow = false;
	public bool sorted = false;
	
	Vector3 vecStartPostion;
	bool mStarted = false;
	
	// Use this for initialization
	void Start ()
	{
		mStarted = true;
		vecStartPostion = transform.localPosition;
    	Reposition();
	}

	// Update is called once per frame
	void Update()
	{
		if (bRepositionNow) 
			Reposition();
	}
	
	/// <summary>
	/// Ordinal comparison by name, used when sorted is set.
	/// </summary>
	public static int SortByName (Transform a, Transform b) { return string.Compare(a.name, b.name); }
	
	// 更新表格
	public void Reposition()
	{
		// Calls made before Start are deferred to the first Update after it.
		if (!mStarted) 
		{
			bRepositionNow = true;
		}
		else
		{
	    	Transform t = transform;
	    	int x = 0, y = 0;
			
			if (sorted)
        	{
				List<Transform> list = new List<Transform>();

				// Grab a list of all the widgets
				for (int i = 0; i < t.childCount; ++i)
				{
					Transform child = t.GetChild(i);
					if (child) list.Add(child);
				}

				// Sort the list using the desired sort function
				list.Sort(SortByName);

				for (int i = 0, imax = list.Count; i < imax; ++i)
				{
					Transform child = list[i];

					// Hidden children take no cell, so the visible ones close up with no gaps.
					if (!child.gameObject.active && hideInactive) continue;

					float depth = child.localPosition.z;
					child.localPosition = (arrangement == Arrangement.Horizontal) ?
						new Vector3(cellWidth * x, -cellHeight * y, depth) :
						new Vector3(cellWidth * y, -cellHeight * x, depth);

					// Increment the column
					if (++x >= maxPerLine && maxPerLine > 0)
					{
						x = 0;
						++y;
					}
				}
			}
			else
			{
		    	for (int i = 0; i < t.childCount; ++i)
       			{
					Transform child = t.GetChild(i);

					if (!child.gameObject.active && hideInactive) continue;

					float depth = child.localPosition.z;
					child.localPosition = (arrangement == Arrangement.Horizontal) ?
						new Vector3(cellWidth * x, -cellHeight * y, depth) :
						new Vector3(cellWidth * y, -cellHeight * x, depth);

					// Increment the column
					if (++x >= maxPerLine && maxPerLine > 0)
					{
						x = 0;
						++y;
					}
				}
			}
			
			// 更新拉伸
			UIDraggablePanel dp = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			if (dp != null)
			{
				dp.UpdateScrollbars(true);
				
				// 更新剪裁范围,假设左上对齐
				Vector4 range = dp.panel.clipRange;
				// Pins the clip centre to the origin, which assumes the grid is aligned top-left.
				range.x = 0.0f;
				range.y = 0.0f;
				dp.panel.clipRange = range;
				
				// 调整位置
				dp.ResetPosition();
			}
			// Puts back the position saved at Start, undoing any scroll offset left by
			// ResetPosition.
			transform.localPosition = vecStartPostion;
			
			bRepositionNow = false;
		}
	}
}
