/// <summary>
/// Follows TutorialAdvisorDuplicate00: when that step is dismissed, this one unhooks its dismiss
/// listener and shows itself over the same portrait. Like the first step, it tries the spin
/// screen's portrait first, then the reveal popup's, and returns null if neither is open.
/// </summary>
public class TutorialAdvisorDuplicate01 : TutorialInteractionHighlight
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed< TutorialAdvisorDuplicate01, TutorialAdvisorDuplicate02 >() == true)
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}


	protected override
	UnityEngine.Transform
	fetch_widget_transform()
	{

		ScreenAdvisorGachaSpin screen = ScreenManager.get<ScreenAdvisorGachaSpin>();
		if (screen != null)
		{
			return screen.TransformAdvisorPortrait;
		}

		PopupAdvisorReveal popup = PopupManager.get<PopupAdvisorReveal>();
		if (popup != null)
		{
			return popup.TransformAdvisorPortrait;
		}

		return null;
	}


	private static
	void
	on_tutorial_dismiss_listener(TutorialBase tutorial)
	{

		if (tutorial is TutorialAdvisorDuplicate00)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	unsubscribe_and_show()
	{

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialAdvisorDuplicate01>();
	}
}
