// Stand-in for NGUI's controls (UIButton, UIToggle, UIInput, UIProgressBar, UIScrollView, UIDragScrollView, UIGrid, UIEventListener, UICamera).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	// The object whose look follows the button's state; the button itself unless set.
	public GameObject tweenTarget;
	bool mEnabled = true;

	void Awake()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
	}

	public bool isEnabled
	{
		get { return enabled && mEnabled; }
		set { mEnabled = value; }
	}
}

public class UIToggle : MonoBehaviour
{
	// The toggle whose onChange is running.
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			UIToggle before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null) label.text = mValue;
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIScrollView : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Items a line before wrapping to the next; 0 keeps them on one line.
	public int maxPerLine = 0;
	public bool hideInactive = true;

	// Lays the children out from the top left, one cell each, in child order.
	public void Reposition()
	{
		Transform t = transform;
		int x = 0, y = 0;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			float z = child.localPosition.z;
			child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UICamera : MonoBehaviour
{
	// The object that has the input focus.
	public static GameObject selectedObject;
}
