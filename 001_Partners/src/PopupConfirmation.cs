/*
 * Confirmation popup whose result reaches the caller through static OnConfirm and OnDecline
 * callbacks shared by every instance, so the caller sets them before showing. show resets the
 * decision to Invalid. Confirm either dismisses, or, when m_dismiss_on_confirm is false, fires the
 * confirm callback at once and stays open; decline fires its callback and then dismisses. Firing
 * clears both callbacks. In the editor each choice also raises an event carrying the title and
 * first message line.
 */
using UnityEngine;
using System;


public class PopupConfirmation : PopupGenericMessage
{
	public enum State
	{
		Invalid = -1,

		Confirmed,
		Declined,
	}


	public static Action OnConfirm { get; set; }
	public static Action OnDecline { get; set; }


	[SerializeField]
	private bool m_dismiss_on_confirm;

	[SerializeField]
	private UIButton m_button_confirm;


	public static event Action<string, string> editor_on_popup_confirmation_confirm_event;
	public static event Action<string, string> editor_on_popup_confirmation_decline_event;


	public Transform ButtonConfirmTransform
	{
		get
		{ return m_button_confirm != null ? m_button_confirm.transform : null; }
	}
	public State DescisionState { get; private set; }
	public bool DismissOnConfirm { get { return m_dismiss_on_confirm; } }



	public override void show(params object[] args)
	{
		base.show(args);

		// Reset after base.show so a previous decision never carries into a new showing.
		DescisionState = State.Invalid;
	}
	public virtual void on_confirm_click()
	{
		DescisionState = State.Confirmed;

		// Dialog can prevent itself from being dismissed on confirm
		if (m_dismiss_on_confirm)
			dismiss();
		else
			invoke_confirm_callback();

		if (Application.isEditor && editor_on_popup_confirmation_confirm_event != null)
			editor_on_popup_confirmation_confirm_event(
				m_label_title.text,
				m_label_message_00.Length > 0 ? m_label_message_00[0].text : string.Empty);
	}
	public virtual void on_decline_click()
	{
		DescisionState = State.Declined;
		invoke_decline_callback();
		dismiss();

		if (Application.isEditor && editor_on_popup_confirmation_decline_event != null)
			editor_on_popup_confirmation_decline_event(
				m_label_title.text,
				m_label_message_00.Length > 0 ? m_label_message_00[0].text : string.Empty);
	}
	public override bool navigate_backwards()
	{
		if (base.navigate_backwards())
		{
			// Backing out counts as a decline, but only when the base class handled the
			// navigation.
			on_decline_click();
			return true;
		}

		return false;
	}
	public virtual void invoke_confirm_callback()
	{
		// The callback fires only when the recorded state matches, so calling this after a decline
		// only clears the callbacks.
		if (DescisionState == State.Confirmed && OnConfirm != null)
			OnConfirm();

		clear_callbacks();
	}
	public virtual void invoke_decline_callback()
	{
		if (DescisionState == State.Declined && OnDecline != null)
			OnDecline();

		clear_callbacks();
	}
	protected override void on_dismiss_start()
	{
		// When the popup stays open on confirm, dismissing it clears the callbacks so they cannot
		// fire for a later popup.
		base.on_dismiss_start();

		// Clear callbacks if the popup does not dismiss itself on confirmation (instead waiting for an outside source).
		if (!m_dismiss_on_confirm)
			clear_callbacks();
	}
	protected virtual void clear_callbacks()
	{
		// Clearing both at once means firing either callback discards the other.
		OnConfirm =
			OnDecline = null;
	}
}
