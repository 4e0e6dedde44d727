/// <summary>
/// Third advisor-duplicate step, a plain TutorialBase with no highlight, that shows itself once
/// TutorialAdvisorDuplicate01 is dismissed, unhooking its static dismiss listener first so it
/// triggers only once.
/// </summary>
public class TutorialAdvisorDuplicate02 : TutorialBase
{
	public

	static void
	register()
	{

		if (TutorialManager.has_completed<TutorialAdvisorDuplicate02>() == true)
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}


	private static
	void
	on_tutorial_dismiss_listener(TutorialBase tutorial)
	{

		if (tutorial is TutorialAdvisorDuplicate01)
		{
			unsubscribe_and_show();
		}
	}


	private static
	void
	unsubscribe_and_show()
	{

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialAdvisorDuplicate02>();
	}
}
