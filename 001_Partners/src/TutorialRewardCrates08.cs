/*
 * Highlights the Facebook connect widget on the reward crates screen. A static listener waits
 * until TutorialRewardCrates06 and TutorialRewardCrates07 are both completed and one of
 * TutorialRewardCrates02, 06 or 07 is dismissed. It then unsubscribes and shows this tutorial,
 * calling skip first if the player is already logged in to Facebook. While the highlight is up,
 * any popup or screen being shown or dismissed ends it. The four UI listeners are added in
 * add_listeners and removed in on_dismiss_start.
 */
using UnityEngine;

public class TutorialRewardCrates08 : TutorialInteractionHighlight
{
	#region Initialize
	public static void register()
	{
		#region Abort
		if (TutorialManager.has_completed<TutorialRewardCrates08>())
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
		
		// These removals mirror the subscriptions in add_listeners; a handler left behind would
		// call dismiss on this instance after it is gone.
		PopupBase.on_popup_show_event -= on_popup_show_listener;
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;

		ScreenBase.on_screen_show_event -= on_screen_show_listener;
		ScreenBase.on_screen_dismiss_event -= on_screen_dismiss_listener;
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		PopupBase.on_popup_show_event += on_popup_show_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		ScreenBase.on_screen_show_event += on_screen_show_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
	}

	private void	on_player_prestige_start_listener(bool reset)
	{ dismiss(); }

	/// <summary>
	/// None of these handlers filter by type, so any popup or screen change closes the highlight.
	/// </summary>
	private void	on_popup_show_listener(PopupBase popup)			
	{ dismiss(); }

	private void	on_popup_dismiss_listener(PopupBase popup)		
	{ dismiss(); }

	private void	on_screen_show_listener(ScreenBase screen)		
	{ dismiss(); }

	private void	on_screen_dismiss_listener(ScreenBase screen)	
	{ dismiss(); }

	protected override Transform fetch_widget_transform()
	{
		ScreenRewardCrates screen = ScreenManager.get<ScreenRewardCrates>();

		// Returns null rather than dereferencing when no ScreenRewardCrates is available.
		if (screen == null) { return null; }

		return screen.DisplayFacebookConnectTransform;
	}
	#endregion

	#region Handlers
	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (!TutorialManager.has_completed<TutorialRewardCrates06>() || !TutorialManager.has_completed<TutorialRewardCrates07>())
		{
			return;
		}

		// Completion of 06 and 07 is not enough on its own: the dismissed tutorial must also be
		// one of these three, so dismissals of unrelated tutorials are ignored.
		if (!(tutorial is TutorialRewardCrates02 || tutorial is TutorialRewardCrates06 || tutorial is TutorialRewardCrates07))
		{
			return;
		}

		unsubscribe_and_show();
	}
	#endregion

	#region Internal
	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		// Unlike TutorialRewardCrates07, there is no check on the reward value here; only the
		// Facebook login state decides the skip, and show follows either way.
		if (GCFacebookManager.Instance.IsLoggedIn)
		{
			TutorialManager.skip<TutorialRewardCrates08>();
		}

		TutorialManager.show<TutorialRewardCrates08>();
	}
	#endregion
}
