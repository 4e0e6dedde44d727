/// <summary>
/// Second gacha step: after TutorialAdvisorGacha00 is dismissed, it shows itself over the advisor
/// button on the menu screen. While shown, it watches popup shows and dismisses itself when
/// PopupAdvisorGacha opens. The popup listener is added in add_listeners and removed again in
/// on_dismiss_start.
/// </summary>
public class TutorialAdvisorGacha01 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed< TutorialAdvisorGacha01, TutorialAdvisorGacha02 >() == true)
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

		PopupBase.on_popup_show_event -= on_popup_show_listener;
	}


	protected override
	void
	add_listeners()
	{

		base.add_listeners();

		PopupBase.on_popup_show_event += on_popup_show_listener;
	}


	protected override
	UnityEngine.Transform
	fetch_widget_transform()
	{

		ScreenMenu screen = ScreenManager.get<ScreenMenu>();
		if (screen == null)
		{
			// Without a menu screen there is no advisor button to highlight.
			return null;
		}

		return screen.ButtonAdvisorTransform;
	}


	private
	void
	on_popup_show_listener(PopupBase popup)
	{

		if (popup is PopupAdvisorGacha)
		{
			dismiss();
		}
	}


	private static
	void
	on_tutorial_dismiss_listener(TutorialBase tutorial)
	{

		if (tutorial is TutorialAdvisorGacha00)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	unsubscribe_and_show()
	{

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialAdvisorGacha01>();
	}
}
