/// <summary>
/// Starts the advisor gacha hint chain from the tutorial heartbeat, highlighting the HUD menu
/// button and dismissing when the menu screen opens. Each heartbeat re-runs a set of gates. Once
/// all of them pass, the heartbeat listener is removed. The chain then either shows this step or,
/// if any advisor is already unlocked, marks all three gacha steps skipped.
/// </summary>
public class TutorialAdvisorGacha00 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed< TutorialAdvisorGacha00, TutorialAdvisorGacha02 >() == true)
		{
			return;
		}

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
	on_tutorial_heartbeat_listener()
	{

		unsubscribe_and_show();
	}


	private static
	void
	unsubscribe_and_show()
	{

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

		// The player must hold at least the bronze spin price in CurrencySoftA; with a price of
		// 100, a balance of 99 keeps waiting and 100 passes.
		if (PlayerResourceManager.get_amount(PlayerResourceType.CurrencySoftA) < ABVariables.ADVISOR_SPIN_PRICE_BRONZE.Value)
		{
			return;
		}

		// From here on the heartbeat is unhooked in both branches, so these gates are not
		// evaluated again after this point.
		TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

		// With any advisor already unlocked, all three steps are skipped instead of this one being
		// shown.
		if (AdvisorManager.NumAdvisorsUnlocked > 0)
		{
			TutorialManager.skip< TutorialAdvisorGacha00 >();
			TutorialManager.skip< TutorialAdvisorGacha01 >();
			TutorialManager.skip< TutorialAdvisorGacha02 >();

			return;
		}

		TutorialManager.show<TutorialAdvisorGacha00>();
	}
}
