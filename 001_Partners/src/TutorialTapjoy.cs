/*
 * Points the player at the Tapjoy toast on the map. Registration needs both the
 * OFFER_WALL_TUTORIAL flag and an incomplete tutorial. After that, every tutorial heartbeat
 * retries unsubscribe_and_show until its checks pass. Once the tutorial is shown, a click on the
 * Tapjoy toast or the end of its dismiss tweens closes the tutorial.
 */
using UnityEngine;

public class TutorialTapjoy : TutorialInteractionHighlight
{
	#region Initialize
	public static void register()
	{
		#region Abort
		if (TutorialManager.has_completed<TutorialTapjoy>())
		{
			return;
		}

		// When the flag is off, the heartbeat listener is never attached, so this tutorial cannot
		// appear in that session.
		if (!ABVariables.OFFER_WALL_TUTORIAL.Value)
		{
			return;
		}
		#endregion
		
		TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
	}
	#endregion

	#region Tutorial
	protected override void on_show_start()
	{
		base.on_show_start();
		
		UIManager.Toaster.get<ToastTapjoy>().set_to_ultra_priority();
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		ToastBase.on_dismiss_tweens_finished_event -= on_dismiss_tweens_finished_listener;
		ToastBase.on_toast_click_event -= on_toast_clicked_event;
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		ToastBase.on_dismiss_tweens_finished_event += on_dismiss_tweens_finished_listener;
		ToastBase.on_toast_click_event += on_toast_clicked_event;
	}

	protected override Transform fetch_widget_transform()
	{
		ToastTapjoy toast = UIManager.Toaster.get<ToastTapjoy>();

		UIHelper.restore_buttons(toast);

		return toast.transform;
	}
	#endregion

	#region Handlers
	private void on_dismiss_tweens_finished_listener(ToastBase toast)
	{
		// The toast events are shared by every toast, so each handler ignores anything that is not
		// a ToastTapjoy.
		if (!(toast is ToastTapjoy))
		{
			return;
		}

		dismiss();
	}

	private void on_toast_clicked_event(ToastBase toast)
	{
		if (!(toast is ToastTapjoy))
		{
			return;
		}

		dismiss();
	}

	private static void on_tutorial_heartbeat_listener()
	{
		unsubscribe_and_show();
	}
	#endregion

	#region Internal
	private static void unsubscribe_and_show()
	{
		// Each failed check returns with the heartbeat subscription still in place, so the next
		// heartbeat tries again.
		if (TutorialManager.is_ui_busy(true))
		{
			return;
		}

		if (!ScreenManager.is_active<ScreenMap>())
		{
			return;
		}

		if (TutorialManager.is_on_cooldown())
		{
			return;
		}

		if (!UIManager.Toaster.is_active<ToastTapjoy>())
		{
			return;
		}

		// The subscription is removed only after all four checks pass.
		TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

		// If offer wall rewards are already pending (for example one entry), the tutorial is
		// skipped and return prevents show from running, unlike the skip-then-show pattern in the
		// crate tutorials.
		if (IncentivizeManager.TapjoyOfferWallRewards.Count > 0)
		{
			TutorialManager.skip<TutorialTapjoy>();
			return;
		}

		TutorialManager.show<TutorialTapjoy>();
	}
	#endregion
}
