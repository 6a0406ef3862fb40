// Stand-in for the NGUI plug-in: input controls (UIInput, UISlider, UIScrollBar, UIPopupList).
// There is no keyboard: the host types by setting UIInput.text (and may call Submit), and picks a
// popup entry by setting UIPopupList.selection or by clicking it (OnClick moves to the next entry).
using System.Collections.Generic;
using UnityEngine;

// A text field shown through its label: the label shows the typed text, or the text the label had
// at the start (the hint) while nothing is typed.
public class UIInput : MonoBehaviour
{
	public UILabel label;
	public bool isPassword = false;
	public Color activeColor = Color.white;
	public bool useLabelTextAtStart = false;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	string mText = "";
	string mDefaultText = "";
	bool mDoInit = true;

	public string text
	{
		get
		{
			Init();
			return mText;
		}
		set
		{
			Init();
			mText = value ?? "";
			UpdateLabel();
		}
	}

	// The hint shown while the field is empty.
	public string defaultText
	{
		get
		{
			Init();
			return mDefaultText;
		}
		set
		{
			Init();
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	void Awake()
	{
		Init();
	}

	void Init()
	{
		if (!mDoInit)
			return;
		mDoInit = false;
		if (label == null)
			label = GetComponentInChildren<UILabel>();
		if (label != null)
		{
			mDefaultText = label.text ?? "";
			if (useLabelTextAtStart)
				mText = mDefaultText;
		}
	}

	void UpdateLabel()
	{
		if (label != null)
			label.text = string.IsNullOrEmpty(mText) ? mDefaultText : mText;
	}

	// What the return key does: sends functionName with the text to eventReceiver (its own object
	// when none).
	public void Submit()
	{
		Init();
		if (string.IsNullOrEmpty(functionName))
			return;
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
	}
}

// A value from 0 to 1 shown by scaling foreground along direction (its full size is its scale at
// the start); numberOfSteps above 1 snaps the value to that many steps. A change is sent as
// functionName (the value) to eventReceiver when one is set.
public class UISlider : IgnoreTimeScale
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public Transform foreground;
	public Transform thumb;
	public Direction direction = Direction.Horizontal;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps = 0;
	public float rawValue = 1f;

	Vector3 mFullSize = Vector3.one;
	bool mInit = false;

	public float sliderValue
	{
		get { return Snap(rawValue); }
		set { Set(value, false); }
	}

	void Awake()
	{
		Init();
	}

	void Start()
	{
		Set(rawValue, true);
	}

	void Init()
	{
		if (mInit)
			return;
		mInit = true;
		if (foreground != null)
			mFullSize = foreground.localScale;
	}

	float Snap(float v)
	{
		if (v < 0f)
			v = 0f;
		else if (v > 1f)
			v = 1f;
		if (numberOfSteps > 1)
			v = (float)System.Math.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
		return v;
	}

	void Set(float value, bool force)
	{
		Init();
		float before = Snap(rawValue);
		rawValue = value < 0f ? 0f : (value > 1f ? 1f : value);
		float after = Snap(rawValue);
		if (!force && before == after)
			return;

		if (foreground != null)
		{
			Vector3 scale = mFullSize;
			if (direction == Direction.Horizontal)
				scale.x *= after;
			else
				scale.y *= after;
			foreground.localScale = scale;

			if (thumb != null)
			{
				Vector3 pos = foreground.localPosition;
				if (direction == Direction.Horizontal)
					pos.x += scale.x;
				else
					pos.y += scale.y;
				thumb.localPosition = pos;
			}
		}

		if (!force && eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, after, SendMessageOptions.DontRequireReceiver);
	}
}

// A scroll position (scrollValue) and the share of the content in view (barSize), both 0 to 1;
// UIDraggablePanel.UpdateScrollbars keeps them up to date.
public class UIScrollBar : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnScrollBarChange(UIScrollBar sb);

	public UISprite background;
	public UISprite foreground;
	public Direction direction = Direction.Horizontal;
	public bool inverted = false;
	public OnScrollBarChange onChange;

	[SerializeField] float mScroll = 0f;
	[SerializeField] float mSize = 1f;

	public float scrollValue
	{
		get { return mScroll; }
		set
		{
			float v = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (mScroll != v)
			{
				mScroll = v;
				if (onChange != null)
					onChange(this);
			}
		}
	}

	public float barSize
	{
		get { return mSize; }
		set
		{
			float v = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (mSize != v)
			{
				mSize = v;
				if (onChange != null)
					onChange(this);
			}
		}
	}
}

// A list of items with one selected. Setting selection shows it on textLabel and sends
// functionName (OnSelectionChange) with it to eventReceiver (its own object when none). With no
// list to open, a click selects the next item.
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public UILabel textLabel;
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	public UIAtlas atlas;
	public UIFont font;

	[SerializeField] string mSelection = "";

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value)
				return;
			mSelection = value;
			if (textLabel != null)
				textLabel.text = value;
			if (!string.IsNullOrEmpty(functionName))
			{
				GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
				receiver.SendMessage(functionName, mSelection, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// Starts on the first item, without reporting it.
	void Start()
	{
		if (string.IsNullOrEmpty(mSelection) && items.Count > 0)
			mSelection = items[0];
	}

	void OnClick()
	{
		if (!enabled || items.Count == 0)
			return;
		int index = items.IndexOf(mSelection);
		selection = items[(index + 1) % items.Count];
	}
}
