/// <summary>
/// Final gacha step: it follows the dismissal of TutorialAdvisorGacha01 and highlights the first
/// advisor product widget inside PopupAdvisorGacha. Showing ScreenAdvisorGachaSpin dismisses it and
/// ends the chain.
/// </summary>
public class TutorialAdvisorGacha02 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed<TutorialAdvisorGacha02>() == true)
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

		PopupAdvisorGacha popup = PopupManager.get<PopupAdvisorGacha>();
		if (popup == null)
		{
			// WidgetProductAdvisor00 belongs to PopupAdvisorGacha, so there is nothing to return
			// while that popup is closed.
			return null;
		}

		return popup.WidgetProductAdvisor00;
	}


	private
	void
	on_screen_show_listener(ScreenBase screen)
	{

		if (screen is ScreenAdvisorGachaSpin)
		{
			dismiss();
		}
	}


	private static
	void
	on_tutorial_dismiss_listener(TutorialBase tutorial)
	{

		// Only the previous step's dismissal moves the chain on; any other tutorial dismissal is
		// ignored.
		if (tutorial is TutorialAdvisorGacha01)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	unsubscribe_and_show()
	{

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialAdvisorGacha02>();
	}
}
