/*
 * Highlights the product display on the reward crates screen after the free keys step, then waits
 * for the next popup. A reward popup calls tombstone on the step. Any other popup unsubscribes the
 * popup listener and dismisses the step. The static dismissal listener shows the step once
 * TutorialRewardCrates03 is dismissed and removes itself.
 */
using UnityEngine;

public class TutorialRewardCrates04 : TutorialInteractionHighlight
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialRewardCrates04>())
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
	#endregion


	#region Callbacks

	protected override void add_listeners()
	{
		base.add_listeners();

		PopupBase.on_popup_show_event += on_popup_show_listener;
	}

	private void on_popup_show_listener(PopupBase popup)
	{
		if (popup is PopupReward)
		{
			tombstone();
		}
		else
		{
			PopupBase.on_popup_show_event -= on_popup_show_listener;
			dismiss();
		}
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialRewardCrates03)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialRewardCrates04>();
	}
	#endregion
}
