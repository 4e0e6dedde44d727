/// <summary>
/// Last festival step: after TutorialFestival01 is dismissed, it highlights the objectives button
/// on the festival launcher screen. Any screen dismissal ends it, not just the launcher's, because
/// the listener never checks which screen closed.
/// </summary>
public class TutorialFestival02 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed<TutorialFestival02>() == true)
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

		ScreenBase.on_screen_dismiss_event -= on_screen_dismiss_listener;
	}


	protected override
	void
	add_listeners()
	{

		base.add_listeners();

		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
	}


	protected override
	UnityEngine.Transform
	fetch_widget_transform()
	{

		ScreenFestivalLauncher screen = ScreenManager.get<ScreenFestivalLauncher>();

		if (screen == null)
		{
			// The objectives button lives on the launcher screen, so nothing is returned while
			// that screen is absent.
			return null;
		}

		return screen.ButtonObjectivesTransform;
	}


	private
	void
	on_screen_dismiss_listener(ScreenBase screen)
	{

		dismiss();
	}


	private static
	void
	on_tutorial_dismiss_listener(TutorialBase screen)
	{

		if (screen is TutorialFestival01)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	unsubscribe_and_show()
	{

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialFestival02>();
	}
}
