/*
 * Highlights the dismiss button on the advisor gacha spin screen after TutorialRewardCrates05 is
 * dismissed. While shown, a gacha user choice calls tombstone. The first screen dismissal of any
 * kind removes both instance listeners and dismisses the step.
 */
using UnityEngine;

public class TutorialRewardCrates06 : TutorialInteractionHighlight
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialRewardCrates06>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override Transform fetch_widget_transform()
	{
		ScreenAdvisorGachaSpin screen_spin = ScreenManager.get<ScreenAdvisorGachaSpin>();
		if (screen_spin == null)
		{
			return null;
		}

		return screen_spin.TransformButtonDismiss;
	}
	#endregion


	#region Callbacks

	protected override void add_listeners()
	{
		base.add_listeners();

		ScreenAdvisorGachaSpin.on_gacha_user_choice_event += on_gacha_user_choice_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
	}

	/// <summary>
	/// The chosen gacha state is ignored; any choice tombstones the step.
	/// </summary>
	private void on_gacha_user_choice_listener(ScreenAdvisorGachaSpin.GachaState obj)
	{
		tombstone();
	}

	private void on_screen_dismiss_listener(ScreenBase screen)
	{
		// This class has no on_dismiss_start override, so the instance listeners are removed here
		// before dismissing.
		ScreenBase.on_screen_dismiss_event -= on_screen_dismiss_listener;
		ScreenAdvisorGachaSpin.on_gacha_user_choice_event -= on_gacha_user_choice_listener;
		dismiss();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialRewardCrates05)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialRewardCrates06>();
	}
	#endregion
}
