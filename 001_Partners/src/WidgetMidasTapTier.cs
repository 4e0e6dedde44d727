using UnityEngine;

public class WidgetMidasTapTier : MonoBehaviour
{
	[SerializeField] private UILabel m_label_tier = null;
	[SerializeField] private UITweener[] m_tweens = null;
	[SerializeField] private bool m_show_next_tier = false;

	private void update_display()
	{
		var tier = m_show_next_tier ? TapManager.MidasTierNext : TapManager.MidasTierCurrent;
		// Tiers are zero based; tier 0 shows as level 1.
		UIHelper.set_loc(m_label_tier, "LABEL_LVL", tier + 1);
	}

	private void on_midas_tap_upgraded_listener()
	{
		update_display();
		UIHelper.play(m_tweens);
	}

	private void OnEnable()
	{
		update_display();		
	}

	private void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy, so the static event does not keep this
		// widget alive after destruction.
		TapManager.on_midas_tap_upgraded_event += on_midas_tap_upgraded_listener;
	}

	private void OnDestroy()
	{
		TapManager.on_midas_tap_upgraded_event -= on_midas_tap_upgraded_listener;
	}
}
