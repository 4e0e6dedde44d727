// Stand-in for NGUI: the input controls (button, toggle, text input, popup list). They keep their state and raise their
// EventDelegate lists; a tap reaches them as NGUI's OnClick/OnPress messages.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

// NGUI button as the game's toolkit extends it: an unavailable button still takes the tap but runs its "unavailable" path.
public class UIButton : UIWidgetContainer
{
	public static UIButton current;
	public static event Action on_unavailable_button_click;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onUnavailableClick = new List<EventDelegate>();
	public UITweener[] unavailableTweens = new UITweener[0];
	public GameObject tweenTarget;
	public string normalSprite;
	public Color defaultColor = Color.white;

	[SerializeField] bool m_is_enabled = true;
	[SerializeField] bool m_is_available = true;

	public bool isEnabled { get { return enabled && m_is_enabled; } set { m_is_enabled = value; } }
	public bool IsAvailable { get { return m_is_available; } set { m_is_available = value; } }
	// Availability saved while a UI locks its buttons, and the lock requests that hold them.
	public bool? WasAvailable { get; set; }
	public List<GameObject> DisableRequests { get; set; }

	protected virtual void OnEnable() { }
	protected virtual void OnDisable() { }
	protected virtual void OnPress(bool is_pressed) { }
	protected virtual void OnDragOut() { }

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		if (IsAvailable)
			EventDelegate.Execute(onClick);
		else
		{
			NGUITools.play_tweens(unavailableTweens, true, true);
			EventDelegate.Execute(onUnavailableClick);
			if (on_unavailable_button_click != null) on_unavailable_button_click();
		}
		current = null;
	}
}

public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool m_value;

	public bool value
	{
		get { return m_value; }
		set
		{
			if (m_value == value) return;
			m_value = value;
			UIToggle previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	public void OnClick() { if (enabled) value = !value; }
}

public class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public static UIInput current;
	public UILabel label;
	public KeyboardType keyboardType = KeyboardType.Default;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string m_value = "";
	[SerializeField] string m_default_text = "";

	// The label shows the value, or the default text while the value is empty.
	public string value
	{
		get { return m_value; }
		set
		{
			value = value ?? "";
			if (m_value == value) return;
			m_value = value;
			show();
			UIInput previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	public string defaultText { get { return m_default_text; } set { m_default_text = value ?? ""; show(); } }

	void show() { if (label != null) label.text = m_value.Length > 0 ? m_value : m_default_text; }
}

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string m_value;

	public string value
	{
		get { return m_value; }
		set
		{
			if (m_value == value) return;
			m_value = value;
			// A change made while its own onChange runs raises no second one.
			if (current == this) return;
			UIPopupList previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	public void Clear() { items.Clear(); }
	public void AddItem(string text) { items.Add(text); }
}
