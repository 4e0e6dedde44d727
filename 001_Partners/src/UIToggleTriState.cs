/*
 * Implements a toggle with three states: true, false and null, where null hides both sprites. A
 * click flips the state and runs the change callbacks with Current pointing at this toggle. set
 * shows the matching sprite and plays the tween forward when leaving null and in reverse when
 * entering it.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UIToggleTriState : UIWidgetContainer
{
	public static UIToggleTriState Current { get; private set; }

	[SerializeField] private UIWidget m_sprite_active;
	[SerializeField] private UIWidget m_sprite_inactive;

	[SerializeField] private UITweener m_tween;

	[SerializeField] private List<EventDelegate> m_on_change_events = new List<EventDelegate>();

	public List<EventDelegate> OnChangeEvents { get { return m_on_change_events; } }

	private bool? m_is_active;
	public bool? State
	{
		get { return m_is_active; }
		set { this.set(value); }
	}

	public bool IsColliderEnabled
	{
		get 
		{ 
			Collider c = GetComponent<Collider>();
			if (c != null)
				return c.enabled;

			Collider2D c2 = GetComponent<Collider2D>();
			return c2 != null && c2.enabled;
		} 
	}

	private void OnClick()
	{
		if (enabled && IsColliderEnabled && UICamera.currentTouchID != -2)
		{
			// !null is null, so ?? true makes a click from the hidden state land on true; true and
			// false simply flip.
			State = !State ?? true;

			if (Current == null)
			{
				Current = this;

				if (EventDelegate.IsValid(m_on_change_events))
					EventDelegate.Execute(m_on_change_events);

				Current = null;
			}
		}
	}

	public void set(bool? state)
	{
		// No changes
		if (m_is_active.HasValue && m_is_active.Value == (state ?? false) && state.HasValue)
			return;

		bool? old_is_active = m_is_active;
		m_is_active = state;

		if (state.HasValue) // Set
		{
			if (!old_is_active.HasValue)
				UIHelper.play(m_tween, true, false);

			NGUITools.SetActive(m_sprite_active, m_is_active.Value);
			NGUITools.SetActive(m_sprite_inactive, !m_is_active.Value);
		}
		else // null - hide all toggles
		{
			NGUITools.SetActive(m_sprite_active, false);
			NGUITools.SetActive(m_sprite_inactive, false);

			UIHelper.play(m_tween, false, false);
		}
	}
}
