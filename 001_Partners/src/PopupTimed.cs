/*
 * Shows a popup that dismisses itself once the serialized delay has passed after showing begins.
 */
using UnityEngine;


public class PopupTimed : PopupBase
{
	#region Fields

	[SerializeField] private float m_dismiss_delay;

	#endregion Fields

	#region Protected Methods

	protected override void on_show_start()
	{
		base.on_show_start();

		GameHelper.wait_to_call(this, dismiss, m_dismiss_delay);
	}

	#endregion Protected Methods
}
