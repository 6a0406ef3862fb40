// Stand-in for the NGUI plug-in: buttons and the messages they react to (UIButtonMessage, UIButtonColor, UIButton, UIButtonScale, UIImageButton, UIButtonTween, UICheckbox).
// The host "clicks" an object by sending it OnPress(true), OnPress(false) and OnClick; these components
// answer those messages (and OnHover/OnDoubleClick/OnSelect/OnActivate when sent).
using UnityEngine;

// On its trigger, sends functionName to target (its own object when none) with the button's
// GameObject as argument; a receiver method without parameters is called without it.
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)))
			Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)))
			Send();
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
			Send();
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick)
			Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName))
			return;
		GameObject receiver = target != null ? target : gameObject;
		if (includeChildren)
		{
			foreach (Transform t in receiver.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// The object whose look a button changes (its own when none is set). The colour change itself is
// looks only and is not done here.
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;

	protected virtual void Awake()
	{
		if (tweenTarget == null)
			tweenTarget = gameObject;
	}
}

public class UIButton : UIButtonColor
{
}

// The transform a button scales when pressed (its own when none is set); the scaling is looks only.
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;

	void Awake()
	{
		if (tweenTarget == null)
			tweenTarget = transform;
	}
}

// Shows normalSprite, hoverSprite or pressedSprite on target as the button is hovered or pressed.
public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	void Awake()
	{
		if (target == null)
			target = GetComponentInChildren<UISprite>();
	}

	void SetSprite(string sprite)
	{
		if (target == null || string.IsNullOrEmpty(sprite))
			return;
		target.spriteName = sprite;
		target.MakePixelPerfect();
	}

	void OnHover(bool isOver)
	{
		if (enabled)
			SetSprite(isOver ? hoverSprite : normalSprite);
	}

	void OnPress(bool pressed)
	{
		if (enabled)
			SetSprite(pressed ? pressedSprite : normalSprite);
	}
}

// On its trigger, plays the tweens on tweenTarget (its own object when none; with includeChildren
// those below it too) that belong to tweenGroup, in playDirection; can switch the target on before
// playing and off once the tweens have finished.
public class UIButtonTween : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay,
		IgnoreDisabledState,
	}

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren = false;
	public GameObject eventReceiver;
	public string callWhenFinished;

	UITweener[] mTweens;

	void OnHover(bool isOver)
	{
		if (enabled && (trigger == Trigger.OnHover || (trigger == Trigger.OnHoverTrue && isOver) || (trigger == Trigger.OnHoverFalse && !isOver)))
			Play(isOver);
	}

	void OnPress(bool isPressed)
	{
		if (enabled && (trigger == Trigger.OnPress || (trigger == Trigger.OnPressTrue && isPressed) || (trigger == Trigger.OnPressFalse && !isPressed)))
			Play(isPressed);
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
			Play(true);
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick)
			Play(true);
	}

	void OnSelect(bool isSelected)
	{
		if (enabled && (trigger == Trigger.OnSelect || (trigger == Trigger.OnSelectTrue && isSelected) || (trigger == Trigger.OnSelectFalse && !isSelected)))
			Play(isSelected);
	}

	void OnActivate(bool isActive)
	{
		if (enabled && (trigger == Trigger.OnActivate || (trigger == Trigger.OnActivateTrue && isActive) || (trigger == Trigger.OnActivateFalse && !isActive)))
			Play(isActive);
	}

	void Update()
	{
		if (disableWhenFinished == DisableCondition.DoNotDisable || mTweens == null)
			return;
		bool finished = true;
		bool forward = true;
		foreach (UITweener tw in mTweens)
		{
			if (tw == null || tw.tweenGroup != tweenGroup)
				continue;
			if (tw.enabled)
			{
				finished = false;
				break;
			}
			forward = tw.playsForward;
		}
		if (!finished)
			return;
		if ((int)disableWhenFinished == (forward ? 1 : -1))
			NGUITools.SetActive(Target(), false);
		mTweens = null;
	}

	GameObject Target()
	{
		return tweenTarget != null ? tweenTarget : gameObject;
	}

	public void Play(bool forward)
	{
		GameObject go = Target();
		if (!NGUITools.GetActive(go))
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay)
				return;
			NGUITools.SetActive(go, true);
		}

		if (includeChildren)
			mTweens = go.GetComponentsInChildren<UITweener>();
		else
			mTweens = go.GetComponents<UITweener>();

		if (mTweens.Length == 0)
		{
			if (disableWhenFinished != DisableCondition.DoNotDisable)
				NGUITools.SetActive(go, false);
			mTweens = null;
			return;
		}

		if (playDirection == Direction.Reverse)
			forward = !forward;
		foreach (UITweener tw in mTweens)
		{
			if (tw.tweenGroup != tweenGroup)
				continue;
			if (playDirection == Direction.Toggle)
				tw.Toggle();
			else
				tw.Play(forward);
			if (resetOnPlay)
				tw.Reset();
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				tw.eventReceiver = eventReceiver;
				tw.callWhenFinished = callWhenFinished;
			}
		}
	}
}

// A box that toggles on each click and reports the new state: sends functionName (OnActivate)
// with the state to eventReceiver (its own object when none). With radioButtonRoot, checking it
// unchecks the other checkboxes under that root.
public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;
	bool mStarted = false;

	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set
		{
			if (radioButtonRoot == null || value || optionCanBeNone || !mStarted)
				Set(value);
		}
	}

	void Awake()
	{
		if (checkSprite != null)
			checkSprite.alpha = startsChecked ? 1f : 0f;
	}

	// The starting state is reported once, like a change.
	void Start()
	{
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick()
	{
		if (enabled)
			isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null)
				checkSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mChecked == state)
			return;

		if (radioButtonRoot != null && state)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
			{
				if (cb != this && cb.radioButtonRoot == radioButtonRoot)
					cb.Set(false);
			}
		}

		mChecked = state;
		if (checkSprite != null)
			checkSprite.alpha = state ? 1f : 0f;

		if (!string.IsNullOrEmpty(functionName))
		{
			GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
			receiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		}
	}
}
