/*
 * Third tournament step, highlighting the enroll button on the tournament launcher. It is shown
 * directly when TutorialTournament01 is dismissed, with none of the UI or screen checks the
 * earlier steps use. Any screen dismissal then closes it.
 */
using UnityEngine;

public class TutorialTournament02 : TutorialInteractionHighlight
{
	#region Initialize
	public static void register()
	{
		#region Abort
		if (TutorialManager.has_completed<TutorialTournament02>())
		{
			return;
		}
		#endregion

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}
	#endregion

	#region Tutorial
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		ScreenBase.on_screen_dismiss_event -= on_screen_dismiss_listener;
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
	}

	protected override Transform fetch_widget_transform()
	{
		ScreenTournamentLauncher screen = ScreenManager.get<ScreenTournamentLauncher>();
		
		// Returns null when the launcher screen is not available.
		if (screen == null) { return null; }
		
		return screen.ButtonEnrollTransform;
	}
	#endregion

	#region Handlers
	private void on_screen_dismiss_listener(ScreenBase screen)
	{
		// No screen type filter: dismissing any screen, not only the launcher, ends this step.
		dismiss();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase screen)
	{
		if (!(screen is TutorialTournament01))
		{
			return;
		}

		unsubscribe_and_show();
	}
	#endregion

	#region Internal
	private static void unsubscribe_and_show()
	{
		// The listener is removed at the first dismissal of TutorialTournament01, so this step is
		// attempted only once per registration.
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialTournament02>();
	}
	#endregion
}
