/*
 * Highlights the exchange display on the prestige confirmation popup as the step after
 * TutorialPrestige02. register subscribes a static listener to tutorial dismissals unless
 * TutorialManager reports it completed. When TutorialPrestige02 is dismissed, unsubscribe_and_show
 * either shows this step or, for players who have already prestiged on Earth, skips every other
 * prestige step.
 */
using UnityEngine;

public class TutorialPrestige03 : TutorialInteractionHighlight
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialPrestige03, TutorialPrestige04>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override Transform fetch_widget_transform()
	{
		PopupPrestigeConfirmation popup_prestige = PopupManager.get<PopupPrestigeConfirmation>();
		if (popup_prestige == null)
		{
			return null;
		}

		return popup_prestige.DisplayExchangeTransform;
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialPrestige02)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		// On either early return below, the listener stays subscribed and runs again on the next
		// TutorialPrestige02 dismissal.
		if (!PopupManager.is_active<PopupPrestigeConfirmation>())
		{
			return;
		}

		if (PopupPrestigeReminder.NumRemaining > 0)
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		int num_prestiges = Statistics.get_num_prestiges(LineageType.Earth);
		// Any earlier Earth prestige, e.g. a count of 1, skips steps 00 to 07 except this one, and
		// this step is not shown.
		if (num_prestiges > 0)
		{
			TutorialManager.skip<TutorialPrestige00>();
			TutorialManager.skip<TutorialPrestige01>();
			TutorialManager.skip<TutorialPrestige02>();
			TutorialManager.skip<TutorialPrestige04>();
			TutorialManager.skip<TutorialPrestige05>();
			TutorialManager.skip<TutorialPrestige06>();
			TutorialManager.skip<TutorialPrestige07>();

			return;
		}

		TutorialManager.show<TutorialPrestige03>();
	}
	#endregion
}
