/*
 * Shows the last rebuild step once TutorialRebuild01 is dismissed. Registration adds the dismissal
 * listener only if this step is not completed, and the listener removes itself on its first match.
 */
using UnityEngine;

public class TutorialRebuild02 : TutorialBase
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialRebuild02>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialRebuild01)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialRebuild02>();
	}
	#endregion
}
