/*
 * Highlights the product display on the reward crates screen right after TutorialRewardCrates01 is
 * dismissed. It returns no target if that screen cannot be fetched, and it adds no listeners
 * beyond the base class.
 */
using UnityEngine;

public class TutorialRewardCrates02 : TutorialInteractionHighlight
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialRewardCrates02>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override Transform fetch_widget_transform()
	{
		ScreenRewardCrates screen_reward_crates = ScreenManager.get<ScreenRewardCrates>();
		if (screen_reward_crates == null)
		{
			return null;
		}

		return screen_reward_crates.DisplayProductTransform;
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialRewardCrates01)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialRewardCrates02>();
	}
	#endregion
}
