/// <summary>
/// Opens the advisor selection hint chain by highlighting the advisors display in the bottom HUD,
/// once at least four Earth advisors are unlocked. Heartbeat ticks re-run the gates. After they
/// pass, the listener is removed and the chain is either shown or, if a Space advisor is already
/// active, skipped in full. Any screen shown while this step is up dismisses it.
/// </summary>
public class TutorialAdvisorSelection00 : TutorialInteractionHighlight
{
	private const int NUM_ADVISORS = 4;

	public

	static void
	register()
	{

		if (TutorialManager.has_completed< TutorialAdvisorSelection00, TutorialAdvisorSelection02 >() == true)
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

		return UIManager.HUDBottom.DisplayAdvisorsTransform;
	}


	private
	void
	on_screen_show_listener(ScreenBase screen)
	{

		dismiss();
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

		// The hint waits while the bottom HUD's advisor notice is enabled.
		if (UIManager.HUDBottom.IsAdvisorNoticeEnabled == true)
		{
			return;
		}

		int num_advisors_unlocked_earth;
		int num_advisors_total;

		// Only the unlocked count is used and the total is discarded; with NUM_ADVISORS at 4,
		// three unlocked Earth advisors keep waiting and four let the check go on.
		AdvisorManager.get_num_advisors_unlocked(LineageType.Earth, true, out num_advisors_unlocked_earth, out num_advisors_total);
		if (num_advisors_unlocked_earth < NUM_ADVISORS)
		{
			return;
		}

		TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

		// With a Space advisor already active, all three steps are skipped instead of shown.
		if (AdvisorManager.get_num_active_advisors(LineageType.Space) > 0)
		{
			TutorialManager.skip< TutorialAdvisorSelection00 >();
			TutorialManager.skip< TutorialAdvisorSelection01 >();
			TutorialManager.skip< TutorialAdvisorSelection02 >();

			return;
		}

		TutorialManager.show<TutorialAdvisorSelection00>();
	}
}
