/*
 * Fifth tournament step, highlighting the claim button of the prestige confirmation popup. It is
 * triggered by the dismissal of TutorialTournament03. Any popup dismissal closes it.
 */
using UnityEngine;

public class TutorialTournament04 : TutorialInteractionHighlight
{
	#region Initialize
	public static void register()
	{
		#region Abort
		if (TutorialManager.has_completed<TutorialTournament04>())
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

		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
	}

	protected override Transform fetch_widget_transform()
	{
		PopupPrestigeConfirmation popup = PopupManager.get<PopupPrestigeConfirmation>();
		
		// Returns null when no PopupPrestigeConfirmation is available.
		if (popup == null) { return null; }
		
		return popup.ButtonClaimTransform;
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
	}
	#endregion

	#region Handlers
	private void on_popup_dismiss_listener(PopupBase popup)
	{
		// There is no popup type filter, so closing any popup ends the highlight.
		dismiss();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (!(tutorial is TutorialTournament03))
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
		// Without an active confirmation popup the step waits, still subscribed, for another
		// dismissal of TutorialTournament03; nothing else retries it.
		if (!PopupManager.is_active<PopupPrestigeConfirmation>())
		{
			return;
		}
		#endregion
		
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialTournament04>();
	}
	#endregion
}
