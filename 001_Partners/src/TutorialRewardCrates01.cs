/*
 * Highlights the reward crates button on the menu screen after TutorialRewardCrates00 is
 * dismissed, and closes when the reward crates screen is shown. The static dismissal listener
 * shows the step and removes itself. The instance screen listener is added in add_listeners and
 * removed when dismissal starts, so it only reacts while the step is live.
 */
using UnityEngine;

public class TutorialRewardCrates01 : TutorialInteractionHighlight
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialRewardCrates01>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		ScreenBase.on_screen_show_event -= on_screen_show_listener;
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		ScreenBase.on_screen_show_event += on_screen_show_listener;
	}

	protected override Transform fetch_widget_transform()
	{
		ScreenMenu screen_menu = ScreenManager.get<ScreenMenu>();
		if (screen_menu == null)
		{
			return null;
		}

		return screen_menu.ButtonRewardCratesTransform;
	}

	private void on_screen_show_listener(ScreenBase screen)
	{
		if (screen is ScreenRewardCrates)
		{
			dismiss();
		}
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialRewardCrates00)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialRewardCrates01>();
	}
	#endregion
}
