/*
 * Shows the second rebuild step after TutorialRebuild00 is dismissed, and closes it when the
 * building manager raises its rebuild event.
 */
using UnityEngine;

public class TutorialRebuild01 : TutorialBase
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialRebuild01>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}
	#endregion


	#region Callbacks

	protected override void add_listeners()
	{
		base.add_listeners();

		BuildingManager.on_rebuild_event += on_rebuild_listener;
	}

	private void on_rebuild_listener(PlayerResourceChangeData obj)
	{
		// This class adds the rebuild listener in add_listeners and removes it only here, before
		// dismissing.
		BuildingManager.on_rebuild_event -= on_rebuild_listener;

		dismiss();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialRebuild00)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialRebuild01>();
	}
	#endregion
}
