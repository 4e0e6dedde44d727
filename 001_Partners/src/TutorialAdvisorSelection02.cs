/// <summary>
/// Last selection step: after TutorialAdvisorSelection01 is dismissed, it highlights the first
/// advisor widget on the selection screen. While shown, it dismisses itself on the first advisor
/// activation event, whatever lineage, slot or advisors that event carries.
/// </summary>
public class TutorialAdvisorSelection02 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed<TutorialAdvisorSelection02>() == true)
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

		AdvisorManager.on_advisor_activated_event -= on_advisor_activated_listener;
	}


	protected override
	void
	add_listeners()
	{

		base.add_listeners();

		AdvisorManager.on_advisor_activated_event += on_advisor_activated_listener;
	}


	protected override
	UnityEngine.Transform
	fetch_widget_transform()
	{

		ScreenAdvisorSelection screen = ScreenManager.get<ScreenAdvisorSelection>();
		if (screen == null)
		{
			// The widget transform comes from the selection screen, so there is nothing to return
			// while that screen is absent.
			return null;
		}

		return screen.WidgetAdvisor00Transform;
	}


	private
	void
	on_advisor_activated_listener(LineageType lineage_type, int slot, AdvisorBase new_advisor, AdvisorBase old_advisor)
	{

		dismiss();
	}


	private static
	void
	on_tutorial_dismiss_listener(TutorialBase tutorial)
	{

		if (tutorial is TutorialAdvisorSelection01)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	unsubscribe_and_show()
	{

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialAdvisorSelection02>();
	}
}
