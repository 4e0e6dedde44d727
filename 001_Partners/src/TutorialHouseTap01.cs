/*
 * Second step of the house tap tutorial. It starts when TutorialHouseTap00 is dismissed and reuses
 * the socket that step focused. Each click on the highlight is passed on to that socket until
 * TAPS_REQUIRED clicks have been made.
 */
using UnityEngine;

public class TutorialHouseTap01 : TutorialInteractionHighlight
{
	private int m_tap_counter = 0;

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialHouseTap01>())
		{
			return;
		}


		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}


	// Called by serialized button in editor
	public void on_socket_click()
	{
		TutorialHouseTap00.Socket.on_click();
		// The counter belongs to this instance and starts at zero, so with TAPS_REQUIRED at 20 the
		// twentieth click dismisses the tutorial.
		m_tap_counter += 1;

		if (m_tap_counter >= TutorialHouseTap00.TAPS_REQUIRED)
		{
			// Dismiss
			dismiss();    
		}
	}

	protected override Transform fetch_widget_transform()
	{
		return TutorialHouseTap00.Socket.transform;
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		// If we are the dismiss subject, already show ourselves
		if (tutorial is TutorialHouseTap00)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		if (TutorialHouseTap00.Socket == null)
		{
			TutorialManager.skip<TutorialHouseTap01>();
		}
		else
		{
			TutorialManager.show<TutorialHouseTap01>();
		}
	}
}
