/*
 * Starts the reward crate sequence by highlighting the HUD menu button, checked on each tutorial
 * heartbeat. It shows only when the UI is not busy, the map screen is active, tutorials are off
 * cooldown and Facebook rewards are available. Until then the heartbeat listener stays subscribed.
 * Before showing, it skips later steps based on A/B flags and player state, and it closes once the
 * menu screen opens.
 */
using UnityEngine;

public class TutorialRewardCrates00 : TutorialInteractionHighlight
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialRewardCrates00>())
		{
			return;
		}

		TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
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
		UIHelper.restore_buttons(UIManager.HUDTop.ButtonMenuTransform);
		return UIManager.HUDTop.ButtonMenuTransform;
	}

	private void on_screen_show_listener(ScreenBase screen)
	{
		if (screen is ScreenMenu)
		{
			dismiss();
		}
	}

	private static void on_tutorial_heartbeat_listener()
	{
		unsubscribe_and_show();
	}

	private static void unsubscribe_and_show()
	{
		if (TutorialManager.is_ui_busy(true))
		{
			return;
		}

		if (!ScreenManager.is_active<ScreenMap>())
		{
			return;
		}

		if (TutorialManager.is_on_cooldown())
		{
			return;
		}

		if (!FacebookRewardManager.IsAvailable)
		{
			return;
		}

		TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

		// Crate key steps 03 to 06 are skipped when the key step flag is off or a reward crate has
		// already been bought.
		if (!ABVariables.SOCIAL_TUTORIAL_CRATE_KEYS_STEP.Value || ProductManager.num_purchases<ProductRewardCrate>() > 0)
		{
			TutorialManager.skip<TutorialRewardCrates03>();
			TutorialManager.skip<TutorialRewardCrates04>();
			TutorialManager.skip<TutorialRewardCrates05>();
			TutorialManager.skip<TutorialRewardCrates06>();
		}

		// Step 07 is skipped for players already logged in to Facebook, or when the login value is
		// zero or less.
		if (GCFacebookManager.Instance.IsLoggedIn || ABVariables.SOCIAL_TUTORIAL_CRATE_KEYS_LOGIN.Value <= 0)
		{
			TutorialManager.skip<TutorialRewardCrates07>();
		}

		TutorialManager.show<TutorialRewardCrates00>();
	}
	#endregion
}
