/*
 * Highlights the first advisor product in the advisor gacha popup after TutorialRewardCrates04 is
 * dismissed. While shown, it dismisses when the spin screen offers a spin again, and it calls
 * tombstone when any popup is dismissed. remove_listeners undoes both subscriptions made in
 * add_listeners.
 */
using UnityEngine;

public class TutorialRewardCrates05 : TutorialInteractionHighlight
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialRewardCrates05>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override Transform fetch_widget_transform()
	{
		PopupAdvisorGacha popup_gatcha_advisor = PopupManager.get<PopupAdvisorGacha>();
		if (popup_gatcha_advisor == null)
		{
			return null;
		}

		return popup_gatcha_advisor.WidgetProductAdvisor00;
	}
	#endregion


	#region Callbacks

	protected override void add_listeners()
	{
		base.add_listeners();

		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		ScreenAdvisorGachaSpin.on_show_spin_again_event += on_show_spin_again_listener;
	}

	protected override void remove_listeners()
	{
		base.remove_listeners();
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		ScreenAdvisorGachaSpin.on_show_spin_again_event -= on_show_spin_again_listener;
	}

	private void on_show_spin_again_listener()
	{
		dismiss();
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		// Any popup dismissal reaches this, not only the gacha popup's.
		tombstone();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialRewardCrates04)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialRewardCrates05>();
	}
	#endregion
}
