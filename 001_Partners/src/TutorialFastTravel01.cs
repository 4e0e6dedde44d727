/// <summary>
/// Second fast travel step: once TutorialFastTravel00 is dismissed, it highlights the fast travel
/// button in the bottom HUD, calling restore_buttons on that button before returning its transform.
/// Opening PopupFastTravel dismisses it. The popup listener exists only between add_listeners and
/// on_dismiss_start.
/// </summary>
public class TutorialFastTravel01 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed< TutorialFastTravel01, TutorialFastTravel02 >() == true)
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
		UIHelper.restore_buttons(UIManager.HUDBottom.ButtonFastTravelTransform);
		return UIManager.HUDBottom.ButtonFastTravelTransform;
	}


	private
	void
	on_popup_show_listener(PopupBase popup)
	{

		if (popup is PopupFastTravel)
		{
			dismiss();
		}
	}


	private static
	void
	on_tutorial_dismiss_listener(TutorialBase tutorial)
	{

		// Only the first step's dismissal counts, and the listener unhooks itself before showing,
		// so this step shows once per registration.
		if (tutorial is TutorialFastTravel00)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	unsubscribe_and_show()
	{

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialFastTravel01>();
	}
}
