/// <summary>
/// Second achievement step: once TutorialAchievement00 is dismissed it shows itself over the
/// achievements button on the menu screen. The static dismiss listener is removed before showing,
/// so it fires once per registration. The shown instance then dismisses itself when
/// ScreenAchievements opens.
/// </summary>
public class TutorialAchievement01 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed<TutorialAchievement01>() == true)
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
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

		ScreenMenu screen = ScreenManager.get<ScreenMenu>();
		if (screen == null)
		{
			// With no menu screen present there is no achievements button to point at.
			return null;
		}

		return screen.ButtonAchievementsTransform;
	}


	private
	void
	on_screen_show_listener(ScreenBase screen)
	{

		if (screen is ScreenAchievements)
		{
			dismiss();
		}
	}


	private static
	void
	on_tutorial_dismiss_listener(TutorialBase tutorial)
	{

		// Dismissals of any other tutorial are ignored.
		if (tutorial is TutorialAchievement00)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	unsubscribe_and_show()
	{

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialAchievement01>();
	}
}
