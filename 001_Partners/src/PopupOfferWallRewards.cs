/*
 * Popup announcing offer-wall rewards, shown at most once per pending flag through
 * show_if_pending. Its layout follows IncentivizeManager.LastOfferWallType: Tapjoy shows its panel
 * plus a support link when a URL is configured, while any other type shows the default and
 * IronSource panels. Input is blocked for two seconds after showing, and the buttons dismiss it
 * and open the support URL or the reward vault.
 */
using UnityEngine;


public class PopupOfferWallRewards : PopupBase
{
	#region Static
	public  static bool Pending { get; set; }

	public static bool show_if_pending()
	{
		if (!Pending)
			return false;

		PopupManager.show<PopupOfferWallRewards>();
		// Clearing the flag after showing means repeated calls show the popup only once.
		Pending = false;

		return true;
	}
	#endregion


	#region Interface
	public void on_offer_wall_support_click()
	{
		dismiss();
		UIManager.open_url(ABVariables.OFFER_WALL_SUPPORT_URL.Value);
	}
	public void on_reward_vault_click()
	{
		dismiss();
		PopupManager.show<PopupRewardVault>();
	}
	#endregion
	#region Internal
	[SerializeField]
	private GameObject m_display_default;
	[SerializeField]
	private GameObject m_display_ironsource;
	[SerializeField]
	private GameObject m_display_support;
	[SerializeField]
	private GameObject m_display_tapjoy;


	protected override void on_show_start()
	{
		base.on_show_start();
		
		bool show_tapjoy = (IncentivizeManager.LastOfferWallType == OfferWallType.Tapjoy);
		NGUITools.SetActive(m_display_default, !show_tapjoy);
		NGUITools.SetActive(m_display_support, show_tapjoy && !string.IsNullOrEmpty(ABVariables.OFFER_WALL_SUPPORT_URL.Value));
		NGUITools.SetActive(m_display_tapjoy, show_tapjoy);
		NGUITools.SetActive(m_display_ironsource, !show_tapjoy);
		
		disable_input(this);
		// Input comes back after two seconds.
		GameHelper.wait_to_call(this, delegate { enable_input(this); }, 2f);
	}
	#endregion
}
