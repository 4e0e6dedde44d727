/// <summary>
/// Points at the festival timer toast once a festival is running and its Active-state popup has
/// already been viewed. Three triggers feed one gated check: festival state changes, the timer
/// toast finishing its show tweens, and the tutorial heartbeat. All three listeners are removed
/// only when every gate passes. While shown, the step dismisses itself when PopupFestivalState or
/// ScreenFestivalLauncher opens.
/// </summary>
public class TutorialFestival00 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed<TutorialFestival00>() == true)
		{
			return;
		}

		FestivalManager.on_festival_state_changed_event += on_festival_state_changed_listener;
		// The toast event fires for every toast; the listener filters for ToastFestivalTimer.
		ToastBase.on_show_tweens_finished_event += on_toast_show_tweens_finished_listener;

		TutorialManager.on_tutorial_heartbeat_event             += on_tutorial_heartbeat_listener;
	}


	protected override
	void
	on_dismiss_start()
	{

		base.on_dismiss_start();

		PopupBase.on_popup_show_event -= on_popup_show_listener;
		ScreenBase.on_screen_show_event -= on_screen_show_listener;
	}


	protected override
	void
	add_listeners()
	{
		base.add_listeners();

		PopupBase.on_popup_show_event += on_popup_show_listener;
		ScreenBase.on_screen_show_event += on_screen_show_listener;
	}


	protected override
	UnityEngine.Transform
	fetch_widget_transform()
	{

		ToastFestivalTimer toast = UIManager.Toaster.get<ToastFestivalTimer>();

		UIHelper.restore_buttons(toast);

		return toast.transform;
	}


	private
	void
	on_popup_show_listener(PopupBase popup)
	{

		if (popup is PopupFestivalState)
		{
			dismiss();
		}
	}


	private
	void
	on_screen_show_listener(ScreenBase screen)
	{

		if (screen is ScreenFestivalLauncher)
		{
			dismiss();
		}
	}


	private static
	void
	on_toast_show_tweens_finished_listener(ToastBase toast)
	{

		if (toast is ToastFestivalTimer)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	on_festival_state_changed_listener()
	{

		unsubscribe_and_show();
	}


	private static
	void
	on_tutorial_heartbeat_listener()
	{

		unsubscribe_and_show();
	}


	private static
	void
	unsubscribe_and_show()
	{

		// The hint proceeds only in the Active or Concluding state; any other state waits.
		if ((FestivalManager.FeatureState != FeatureState.Active) &&
		    (FestivalManager.FeatureState != FeatureState.Concluding))
		{
			return;
		}

		if (TutorialManager.is_ui_busy(include_multi_upgrade: true))
		{
			return;
		}

		if (ScreenManager.is_active<ScreenMap>() == false)
		{
			return;
		}

		// The toast itself is the highlight target, so the check waits until the Toaster reports
		// it active.
		if (UIManager.Toaster.is_active<ToastFestivalTimer>() == false)
		{
			return;
		}

		// Even during Concluding, the hint waits until the festival state popup for the Active
		// state has been viewed.
		if (PopupFestivalState.is_viewed(FeatureState.Active) == false)
		{
			return;
		}

		// Unhooking all three triggers here keeps later state changes, toasts or heartbeats from
		// showing the step again.
		FestivalManager.on_festival_state_changed_event -= on_festival_state_changed_listener;
		ToastBase.on_show_tweens_finished_event -= on_toast_show_tweens_finished_listener;

		TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

		TutorialManager.show<TutorialFestival00>();
	}
}
