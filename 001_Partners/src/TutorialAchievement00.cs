/// <summary>
/// Highlights the HUD menu button as the first of two achievement hints, and dismisses itself when
/// the menu screen opens. Tier completion and the tutorial heartbeat both run the same gated check.
/// That check shows the step only while the map screen is active, the UI is not busy, no tutorial
/// cooldown is running and some achievement is unclaimed. Claiming an achievement takes a different
/// path: it marks both hint steps skipped without showing either one.
/// </summary>
public class TutorialAchievement00 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed< TutorialAchievement00, TutorialAchievement01 >() == true)
		{
			return;
		}

		Achievement.on_achievement_claimed_event   += on_achievement_claimed_listener;
		Achievement.on_achievement_tier_complete_event += on_achievement_tier_complete_listener;

		TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
	}


	protected override
	void
	on_dismiss_start()
	{

		base.on_dismiss_start();

		ScreenBase.on_screen_show_event -= on_screen_show_listener;
	}


	protected override
	void
	add_listeners()
	{

		base.add_listeners();

		ScreenBase.on_screen_show_event += on_screen_show_listener;
	}


	protected override
	UnityEngine.Transform
	fetch_widget_transform()
	{

		UIHelper.restore_buttons(UIManager.HUDTop.ButtonMenuTransform);

		return UIManager.HUDTop.ButtonMenuTransform;
	}


	private
	void
	on_screen_show_listener(ScreenBase screen)
	{

		if (screen is ScreenMenu)
		{
			dismiss();
		}
	}


	private static
	void
	on_achievement_claimed_listener (Achievement achievement, int tier)
	{

		// A claim skips this step and the next together, so the player never sees the menu-button
		// or achievements-button hint.
		TutorialManager.skip<TutorialAchievement00>();
		TutorialManager.skip<TutorialAchievement01>();
	}


	private static
	void
	on_achievement_tier_complete_listener (Achievement achievement, int tier)
	{

		unsubscribe_and_show();
	}


	private static
	void
	on_tutorial_heartbeat_listener()
	{

		unsubscribe_and_show();
	}


	private static
	void
	unsubscribe_and_show()
	{

		// Each guard returns while the triggers stay hooked, so the check simply runs again on the
		// next heartbeat or tier completion until all four conditions hold.
		if (TutorialManager.is_ui_busy(include_multi_upgrade: true))
		{
			return;
		}
		if (ScreenManager.is_active<ScreenMap>() == false)
		{
			return;
		}
		if (TutorialManager.is_on_cooldown() == true)
		{
			return;
		}
		if (AchievementManager.NumUnclaimedAchievements == 0)
		{
			return;
		}

		// Both triggers are unhooked only after every guard passes, so neither can call show a
		// second time.
		Achievement.on_achievement_claimed_event   -= on_achievement_claimed_listener;
		Achievement.on_achievement_tier_complete_event -= on_achievement_tier_complete_listener;

		TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

		TutorialManager.show<TutorialAchievement00>();
	}
}
