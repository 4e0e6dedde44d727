/// <summary>
/// Second festival step: it highlights the grid button on the festival launcher screen. It is
/// triggered either by TutorialFestival00 being dismissed or directly by ScreenFestivalLauncher
/// being shown. It proceeds only while the UI is not busy and that screen is active, and both
/// triggers are then removed together.
/// </summary>
public class TutorialFestival01 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed<TutorialFestival01>() == true)
		{
			return;
		}

		ScreenBase.on_screen_show_event += on_screen_show_listener;
		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}


	protected override
	UnityEngine.Transform
	fetch_widget_transform()
	{

		ScreenFestivalLauncher screen = ScreenManager.get<ScreenFestivalLauncher>();
		if (screen == null)
		{
			return null;
		}

		return screen.ButtonGridTransform;
	}


	private static
	void
	on_screen_show_listener(ScreenBase screen)
	{

		if (screen is ScreenFestivalLauncher)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	on_tutorial_dismiss_listener(TutorialBase screen)
	{

		// The parameter is named screen but holds a tutorial; only TutorialFestival00 dismissals
		// count.
		if (screen is TutorialFestival00)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	unsubscribe_and_show()
	{

		if (TutorialManager.is_ui_busy(include_multi_upgrade: true))
		{
			return;
		}

		// If the first step is dismissed while the launcher is not open, this returns and the
		// screen-show trigger can pick it up later.
		if (ScreenManager.is_active<ScreenFestivalLauncher>() == false)
		{
			return;
		}

		ScreenBase.on_screen_show_event -= on_screen_show_listener;
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialFestival01>();
	}
}
