// Stand-in for the NGUI plug-in: tweens that run over game time and call back when done (IgnoreTimeScale, UITweener, TweenScale, TweenPosition, TweenColor).
using UnityEngine;

// Measures the time between frames on the real clock (Time.realtimeSinceStartup), so what derives
// from it keeps moving while Time.timeScale is 0.
public class IgnoreTimeScale : MonoBehaviour
{
	float mLastRealTime = 0f;
	float mRealDelta = 0f;
	bool mTimeStarted = false;

	// The real time that passed between the last two calls of UpdateRealTimeDelta.
	public float realTimeDelta
	{
		get { return mRealDelta; }
	}

	protected virtual void OnEnable()
	{
		mTimeStarted = true;
		mRealDelta = 0f;
		mLastRealTime = Time.realtimeSinceStartup;
	}

	// Once a frame: the real time since the previous call (at most one second at a time).
	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		if (mTimeStarted)
		{
			float delta = now - mLastRealTime;
			if (delta < 0f)
				delta = 0f;
			if (delta > 1f)
				delta = 1f;
			mRealDelta = delta;
		}
		else
		{
			mTimeStarted = true;
			mRealDelta = 0f;
		}
		mLastRealTime = now;
		return mRealDelta;
	}
}

// Moves a factor from 0 to 1 (or back) over duration seconds after delay, shaped by method, and
// hands it to the subclass to apply. A Once tween disables itself at the end and reports to
// onFinished and to eventReceiver.callWhenFinished (sent with the tween as argument).
public abstract class UITweener : IgnoreTimeScale
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	bool mStarted = false;
	float mWait = 0f;           // delay still to wait once started
	float mDuration = 0f;       // the duration mAmountPerDelta was computed for
	float mAmountPerDelta = 1f; // factor change per second; negative when playing in reverse
	float mFactor = 0f;
	int mPlays = 0;             // bumped by every Play/Reset/Toggle/Begin, to see if a callback restarted the tween

	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				float amount = duration > 0f ? 1f / duration : 1000f;
				mAmountPerDelta = mAmountPerDelta < 0f ? -amount : amount;
			}
			return mAmountPerDelta;
		}
	}

	public float factor
	{
		get { return mFactor; }
	}

	internal bool playsForward
	{
		get { return amountPerDelta >= 0f; }
	}

	void Update()
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;

		if (!mStarted)
		{
			mStarted = true;
			mWait = delay;
			if (mWait > 0f)
				return;
		}
		else if (mWait > 0f)
		{
			mWait -= delta;
			if (mWait > 0f)
				return;
			delta = -mWait;
			mWait = 0f;
		}

		float apd = amountPerDelta;
		mFactor += apd * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f)
				mFactor -= (float)System.Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - (float)System.Math.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= (float)System.Math.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && ((apd > 0f && mFactor >= 1f) || (apd < 0f && mFactor <= 0f)))
		{
			mFactor = mFactor >= 1f ? 1f : 0f;
			Sample(mFactor, true);
			int plays = mPlays;
			if (onFinished != null)
				onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			// a callback that played this tween again keeps it running
			if (plays == mPlays)
				enabled = false;
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	// Applies the value at that point of the tween (0 = from, 1 = to), shaped by method.
	public void Sample(float factor, bool isFinished)
	{
		float val = factor;
		if (val <= 0f)
			val = 0f;
		else if (val >= 1f)
			val = 1f;
		else if (method == Method.EaseIn)
			val = 1f - (float)System.Math.Sin(0.5 * System.Math.PI * (1.0 - val));
		else if (method == Method.EaseOut)
			val = (float)System.Math.Sin(0.5 * System.Math.PI * val);
		else if (method == Method.EaseInOut)
			val = (float)(val - System.Math.Sin(2.0 * System.Math.PI * val) / (2.0 * System.Math.PI));
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Plays on from where the tween is, forward or in reverse.
	public void Play(bool forward)
	{
		mAmountPerDelta = System.Math.Abs(amountPerDelta);
		if (!forward)
			mAmountPerDelta = -mAmountPerDelta;
		mPlays++;
		enabled = true;
	}

	// Back to the start of the current direction (and the delay waited again).
	public void Reset()
	{
		mStarted = false;
		mWait = 0f;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		mPlays++;
		Sample(mFactor, false);
	}

	// Plays the other way: back when it has moved, forward when at the start.
	public void Toggle()
	{
		if (mFactor > 0f)
			mAmountPerDelta = -System.Math.Abs(amountPerDelta);
		else
			mAmountPerDelta = System.Math.Abs(amountPerDelta);
		mPlays++;
		enabled = true;
	}

	// The tween of that type on the object (added when missing), restarted from the beginning as a
	// plain forward Once tween with no callbacks.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mWait = 0f;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = System.Math.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.mPlays++;
		comp.enabled = true;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public bool updateTable = false;    // ask the UITable above to lay out again while scaling

	UITable mTable;

	public Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		scale = from * (1f - factor) + to * factor;
		if (updateTable)
		{
			if (mTable == null)
			{
				mTable = NGUITools.FindInParents<UITable>(gameObject);
				if (mTable == null)
				{
					updateTable = false;
					return;
				}
			}
			mTable.repositionNow = true;
		}
	}

	// Tweens the object's local scale from what it is now to scale.
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = scale;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		position = from * (1f - factor) + to * factor;
	}

	// Tweens the object's local position from where it is now to pos.
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

// Tweens the colour of the widget on the object (or the first one below it), else of the
// object's renderer material.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	bool mLooked;

	void Find()
	{
		// looks again only when the widget found before has been destroyed
		if (mLooked && (mWidget != null || ReferenceEquals(mWidget, null)))
			return;
		mLooked = true;
		mWidget = GetComponent<UIWidget>();
		if (mWidget == null)
			mWidget = GetComponentInChildren<UIWidget>();
	}

	public Color color
	{
		get
		{
			Find();
			if (mWidget != null)
				return mWidget.color;
			Renderer ren = renderer;
			if (ren != null && ren.material != null)
				return ren.material.color;
			return Color.white;
		}
		set
		{
			Find();
			if (mWidget != null)
			{
				mWidget.color = value;
				return;
			}
			Renderer ren = renderer;
			if (ren != null && ren.material != null)
				ren.material.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float f = 1f - factor;
		color = new Color(from.r * f + to.r * factor, from.g * f + to.g * factor,
			from.b * f + to.b * factor, from.a * f + to.a * factor);
	}

	// Tweens the widget's colour from what it is now to color.
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
