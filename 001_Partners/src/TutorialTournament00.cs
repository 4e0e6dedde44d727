/*
 * First step of the tournament tutorial chain, highlighting the tournament timer toast on the map.
 * Three triggers all funnel into unsubscribe_and_show, which retries until its checks pass: a
 * tournament state change, the timer toast finishing its show tweens, and the tutorial heartbeat.
 * Enrolled players have steps 00 through 04 skipped together; everyone else sees this step. The
 * step is dismissed when the tournament state popup or the launcher or leaderboard screen is
 * shown, and TutorialTournament01 picks up on that dismissal.
 */
using UnityEngine;

public class TutorialTournament00 : TutorialInteractionHighlight
{
	#region Initialize
	public static void register()
	{
		#region Abort
		if (TutorialManager.has_completed<TutorialTournament00>())
		{
			return;
		}
		#endregion

		// All three static subscriptions must be undone together in unsubscribe_and_show,
		// otherwise a stray trigger could call it again after the step has run.
		TournamentManager.on_tournament_state_changed_event += on_tournament_state_changed_listener;
		ToastBase.on_show_tweens_finished_event += on_toast_show_tweens_finished_listener;
		TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
	}
	#endregion

	#region Tutorial
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		PopupBase.on_popup_show_event -= on_popup_show_listener;

		ScreenBase.on_screen_show_event -= on_screen_show_listener;
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		PopupBase.on_popup_show_event += on_popup_show_listener;
		
		ScreenBase.on_screen_show_event += on_screen_show_listener;
	}
	
	protected override Transform fetch_widget_transform()
	{
		ToastTournamentTimer toast = UIManager.Toaster.get<ToastTournamentTimer>();

		UIHelper.restore_buttons(toast);

		return toast.transform;
	}
	#endregion

	#region Handlers
	private void on_popup_show_listener(PopupBase popup)
	{
		// Only opening the tournament state popup closes this step; other popups leave the
		// highlight up.
		if (!(popup is PopupTournamentState))
		{
			return;
		}
		
		dismiss();
	}

	private void on_screen_show_listener(ScreenBase screen)
	{
		if (!(screen is ScreenTournamentLauncher || screen is ScreenTournamentLeaderboard))
		{
			return;
		}
		
		dismiss();
	}

	private static void on_toast_show_tweens_finished_listener(ToastBase toast)
	{
		#region Abort
		if (!(toast is ToastTournamentTimer))
		{
			return;
		}
		#endregion

		unsubscribe_and_show();
	}

	private static void on_tournament_state_changed_listener()
	{
		unsubscribe_and_show();
	}

	private static void on_tutorial_heartbeat_listener()
	{
		unsubscribe_and_show();
	}
	#endregion

	#region Internal
	private static void unsubscribe_and_show()
	{
		#region Abort
		// Any feature state other than Active, or a pending server request, defers the step; the
		// subscriptions stay, so a later trigger retries.
		if (TournamentManager.FeatureState != FeatureState.Active || TournamentManager.IsWaitingForServer)
		{
			return;
		}

		if (TutorialManager.is_ui_busy(true))
		{
			return;
		}

		if (!ScreenManager.is_active<ScreenMap>())
		{
			return;
		}

		if (!UIManager.Toaster.is_active<ToastTournamentTimer>())
		{
			return;
		}
		#endregion

		// Once every check passes, the three subscriptions are removed before deciding between
		// skip and show, so this decision happens at most once per registration.
		TournamentManager.on_tournament_state_changed_event -= on_tournament_state_changed_listener;
		ToastBase.on_show_tweens_finished_event -= on_toast_show_tweens_finished_listener;
		TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

		// Enrolled players skip all five steps at once and return without show.
		// TutorialTournament05 is not skipped here, since it requires enrollment.
		if (TournamentManager.IsEnrolled)
		{
			TutorialManager.skip<TutorialTournament00>();
			TutorialManager.skip<TutorialTournament01>();
			TutorialManager.skip<TutorialTournament02>();
			TutorialManager.skip<TutorialTournament03>();
			TutorialManager.skip<TutorialTournament04>();
			return;
		}

		TutorialManager.show<TutorialTournament00>();
	}
	#endregion
}
