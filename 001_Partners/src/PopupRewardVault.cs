/*
 * Lets the player collect pending offer-wall rewards for the provider in
 * IncentivizeManager.LastOfferWallType. On show it sums that provider's pending list into
 * m_reward_amount. Collect plays resource fly-offs for that sum, pays the rewards through
 * IncentivizeManager, disables the button, and refreshes once the fly-off ends. m_reward_list
 * refers to the manager's own list, which the payout clears, so the refresh then shows the
 * no-rewards state.
 */
using UnityEngine;
using System.Collections.Generic;


public class PopupRewardVault : PopupBase
{
	#region Interface
	public void on_collect_click()
	{
		// The resource type matches apply_offer_wall_rewards: premium currency for Tapjoy, crate
		// keys for anything else.
		PlayerResourceType resource_type = (IncentivizeManager.LastOfferWallType == OfferWallType.Tapjoy ? PlayerResourceType.CurrencyPremium : PlayerResourceType.CrateKey);
		float flyoff_duration = FlyoffManager.show_popup_resource_flyoffs(this, resource_type, m_reward_amount, 0, m_flyoff_origin);
		if (IncentivizeManager.LastOfferWallType == OfferWallType.Tapjoy)
			IncentivizeManager.apply_offer_wall_rewards(PlayerResourceSource.Tapjoy);
		else
			IncentivizeManager.apply_offer_wall_rewards(PlayerResourceSource.IronSource);

		UIHelper.set_available(m_button_collect, false);
		// m_reward_amount is not reset, so the label keeps the collected total while the list, now
		// empty, switches the displays.
		GameHelper.wait_to_call(this, refresh, flyoff_duration);
	}
	#endregion
	#region Internal
	[SerializeField]
	private Transform m_flyoff_origin;

	[SerializeField]
	private GameObject m_display_tapjoy;
	[SerializeField]
	private GameObject m_display_ironsource;
	[SerializeField]
	private GameObject[] m_display_rewards_earned;
	[SerializeField]
	private GameObject[] m_display_no_rewards;
	[SerializeField]
	private UIButton[] m_button_collect;
	[SerializeField]
	private UILabel[] m_label_reward;

	private List<double>  m_reward_list;
	private double m_reward_amount;


	protected override void on_show_start()
	{
		base.on_show_start();

		m_reward_list	= IncentivizeManager.LastOfferWallType == OfferWallType.Tapjoy ? IncentivizeManager.TapjoyOfferWallRewards : IncentivizeManager.IronsSourceOfferWallRewards;
		m_reward_amount	= 0;
		// Pending [10, 25] gives a total of 35.
		for (int i = 0; i < m_reward_list.Count; ++i)
			m_reward_amount += m_reward_list[i];

		refresh();
	}
	private void refresh()
	{
		bool show_tapjoy = IncentivizeManager.LastOfferWallType == OfferWallType.Tapjoy;
		NGUITools.SetActive(m_display_tapjoy, show_tapjoy);
		NGUITools.SetActive(m_display_ironsource, !show_tapjoy);
		UIHelper.set_value(m_label_reward, m_reward_amount);
		NGUITools.SetActive(m_display_rewards_earned, m_reward_list.Count > 0);
		NGUITools.SetActive(m_display_no_rewards, m_reward_list.Count == 0);
		UIHelper.set_available(m_button_collect, m_reward_list.Count > 0);
	}
	#endregion
}
