/// <summary>
/// Second selection step: it highlights the first advisor slot on the selection screen, and
/// choosing any slot dismisses it. It is reached either when TutorialAdvisorSelection00 is
/// dismissed or directly whenever ScreenAdvisorSelection is shown. A player who opens the selection
/// screen without the first hint still gets this one.
/// </summary>
public class TutorialAdvisorSelection01 : TutorialInteractionHighlight
{
	private const int NUM_ADVISORS = 4;

	public

	static void
	register()
	{

		if (TutorialManager.has_completed< TutorialAdvisorSelection01, TutorialAdvisorSelection02 >() == true)
		{
			return;
		}

		ScreenBase.on_screen_show_event += on_screen_show_listener;
		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}


	protected override
	void
	on_dismiss_start()
	{

		base.on_dismiss_start();

		ScreenAdvisorSelection.on_advisor_slot_selected_event -= on_advisor_slot_selected_listener;
	}


	protected override
	void
	add_listeners()
	{

		base.add_listeners();

		ScreenAdvisorSelection.on_advisor_slot_selected_event += on_advisor_slot_selected_listener;
	}


	protected override
	UnityEngine.Transform
	fetch_widget_transform()
	{

		ScreenAdvisorSelection screen = ScreenManager.get<ScreenAdvisorSelection>();
		if (screen == null)
		{
			return null;
		}

		return screen.Slot00Transform;
	}


	private
	void
	on_advisor_slot_selected_listener(int slot)
	{

		// The slot number is ignored; any slot choice ends this step.
		dismiss();
	}


	private static
	void
	on_screen_show_listener(ScreenBase screen)
	{

		if (screen is ScreenAdvisorSelection)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	on_tutorial_dismiss_listener(TutorialBase tutorial)
	{

		if (tutorial is TutorialAdvisorSelection00)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	unsubscribe_and_show()
	{

		// Unlike the first step, this counts all unlocked advisors through NumAdvisorsUnlocked,
		// not just Earth ones, against the same threshold of 4.
		if (TutorialManager.is_ui_busy(include_multi_upgrade: true))
		{
			return;
		}

		if (AdvisorManager.NumAdvisorsUnlocked < NUM_ADVISORS)
		{
			return;
		}

		if (ScreenManager.is_active<ScreenAdvisorSelection>() == false)
		{
			return;
		}

		// Both triggers are removed together, so whichever fires first with every gate passing is
		// the only one that acts.
		ScreenBase.on_screen_show_event                          -= on_screen_show_listener;
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		// Step 00 is marked skipped here because the screen trigger can reach this point without
		// that step ever having shown.
		TutorialManager.skip<TutorialAdvisorSelection00>();
		if (AdvisorManager.get_num_active_advisors(LineageType.Space) > 0)
		{
			TutorialManager.skip< TutorialAdvisorSelection01 >();
			TutorialManager.skip< TutorialAdvisorSelection02 >();

			return;
		}

		TutorialManager.show<TutorialAdvisorSelection01>();


	}
}
