/*
 * Shows the second prestige info step as soon as TutorialPrestigeInfo00 is dismissed. It removes
 * its static dismissal listener first, so one registration shows the step at most once.
 */
using UnityEngine;

public class TutorialPrestigeInfo01 : TutorialBase
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialPrestigeInfo01, TutorialPrestigeInfo02>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialPrestigeInfo00)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialPrestigeInfo01>();
	}
	#endregion
}
