/*
 * Fourth tournament step, highlighting the confirm button of the tournament prestige popup. It is
 * triggered by the dismissal of TutorialTournament02. Any popup dismissal closes it, and
 * TutorialTournament04 listens for that.
 */
using UnityEngine;

public class TutorialTournament03 : TutorialInteractionHighlight
{
	#region Initialize
	public static void register()
	{
		#region Abort
		if (TutorialManager.has_completed<TutorialTournament03>())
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
		PopupTournamentPrestige popup = PopupManager.get<PopupTournamentPrestige>();
		
		// Returns null when no PopupTournamentPrestige is available.
		if (popup == null) { return null; }
		
		return popup.ButtonConfirmTransform;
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
		// Dismissal of any popup, not only the prestige popup, ends this step.
		dismiss();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (!(tutorial is TutorialTournament02))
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
		// If the prestige popup is not active when 02 is dismissed, the listener stays subscribed,
		// and only another dismissal of TutorialTournament02 can retry.
		if (!PopupManager.is_active<PopupTournamentPrestige>())
		{
			return;
		}
		#endregion
		
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialTournament03>();
	}
	#endregion
}
