/*
 * Shows the last prestige info step when TutorialPrestigeInfo01 is dismissed. The static listener
 * is added at registration unless this step is completed, and it is removed on its first match.
 */
using UnityEngine;

public class TutorialPrestigeInfo02 : TutorialBase
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialPrestigeInfo02>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialPrestigeInfo01)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialPrestigeInfo02>();
	}
	#endregion
}
