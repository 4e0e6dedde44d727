/*
 * Shows either the standard tap display or the Midas tap display with its coefficient. The choice
 * comes from TapManager's current Midas tier, and the display refreshes whenever the Midas tap is
 * upgraded.
 */
using UnityEngine;

public class WidgetMapTapIndicator : WidgetMapInfo
{
	[SerializeField] private GameObject m_display_standard_tap;
	[SerializeField] private GameObject m_display_midas_tap;
	[SerializeField] private UILabel m_label_midas_tap_coefficient;

	public override void populate(Transform anchor)
	{
		base.populate(anchor);
		refresh();
	}

	private void refresh()
	{
		// Any negative tier shows the standard display; tier 0 or above shows the Midas display
		// with the coefficient formatted to two places.
		int tier = TapManager.MidasTierCurrent;
		
		NGUITools.SetActive(m_display_midas_tap, tier >= 0);
		NGUITools.SetActive(m_display_standard_tap, tier < 0);

		if (tier >= 0)
		{
			string tap_coeff = StringDefinitions.double_to_string(TapManager.MidasTapCoefficient, 2, true);
			UIHelper.set_loc(m_label_midas_tap_coefficient, "LABEL_MIDAS_TAP_COEFFICIENT_SHORT", tap_coeff);
		}
	}

	private void on_midas_tap_upgraded_listener()
	{
		refresh();
	}
	
	protected override void Awake()
	{
		base.Awake();
		// Subscribes in Awake so the display updates while inactive; unsubscribes in OnDestroy.
		TapManager.on_midas_tap_upgraded_event += on_midas_tap_upgraded_listener;
	}

	private void OnDestroy()
	{
		TapManager.on_midas_tap_upgraded_event -= on_midas_tap_upgraded_listener;
	}
}
