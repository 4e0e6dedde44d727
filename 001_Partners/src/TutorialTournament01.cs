/*
 * Second tournament step, highlighting the reward widget on the tournament launcher screen. It is
 * attempted when the launcher screen is shown or when TutorialTournament00 is dismissed. Whichever
 * trigger gets past the checks removes both subscriptions. There is no add_listeners override, so
 * closing this step is left to the base class.
 */
using UnityEngine;

public class TutorialTournament01 : TutorialInteractionHighlight
{
	#region Initialize
	public static void register()
	{
		#region Abort
		if (TutorialManager.has_completed<TutorialTournament01>())
		{
			return;
		}
		#endregion

		ScreenBase.on_screen_show_event += on_screen_show_listener;
		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}
	#endregion

	#region Tutorial
	protected override Transform fetch_widget_transform()
	{
		ScreenTournamentLauncher screen = ScreenManager.get<ScreenTournamentLauncher>();

		// Returns null when no ScreenTournamentLauncher is available.
		if (screen == null) { return null; }

		return screen.WidgetTournamentRewardTransform;
	}
	#endregion

	#region Handlers
	private static void on_screen_show_listener(ScreenBase screen)
	{
		if (!(screen is ScreenTournamentLauncher))
		{
			return;
		}

		unsubscribe_and_show();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase screen)
	{
		if (!(screen is TutorialTournament00))
		{
			return;
		}

		unsubscribe_and_show();
	}
	#endregion

	#region Internal
	private static void unsubscribe_and_show()
	{
		#region Abort
		// If the UI is busy or the launcher is not active, both listeners remain, so a later
		// launcher show can still bring this step up.
		if (TutorialManager.is_ui_busy(true))
		{
			return;
		}

		if (!ScreenManager.is_active<ScreenTournamentLauncher>())
		{
			return;
		}
		#endregion

		ScreenBase.on_screen_show_event -= on_screen_show_listener;
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialTournament01>();
	}
	#endregion
}
