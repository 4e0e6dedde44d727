/// <summary>
/// Third fast travel step: after TutorialFastTravel01 is dismissed, it highlights the last kingdom
/// widget inside PopupFastTravel. It listens for popup dismissals rather than popup shows, so
/// closing the fast travel popup by any means ends the step.
/// </summary>
public class TutorialFastTravel02 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed<TutorialFastTravel02>() == true)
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

		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
	}


	protected override
	void
	add_listeners()
	{

		base.add_listeners();

		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
	}


	protected override
	UnityEngine.Transform
	fetch_widget_transform()
	{

		PopupFastTravel popup = PopupManager.get<PopupFastTravel>();
		if (popup == null)
		{
			// The widget belongs to PopupFastTravel, so nothing can be highlighted while it is
			// closed.
			return null;
		}

		return popup.TransformWidgetKingdomLast;
	}


	private
	void
	on_popup_dismiss_listener(PopupBase popup)
	{

		// Other popups closing leave this step up.
		if (popup is PopupFastTravel)
		{
			dismiss();
		}
	}


	private static
	void
	on_tutorial_dismiss_listener(TutorialBase tutorial)
	{

		if (tutorial is TutorialFastTravel01)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	unsubscribe_and_show()
	{

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialFastTravel02>();
	}
}
