/*
 * Offers a lucky event currency pack as an internal interstitial once the player has collected at
 * least one lucky event in the active lineage. can_show checks the base conditions, the network,
 * an expired persisted cooldown and that statistic. It then calls assign_product and succeeds only
 * if a product exists. show opens the popup for s_product, hooks purchase-click and dismiss
 * listeners and restarts the cooldown.
 */
using System; 
using System.Diagnostics;
using System.Collections.Generic;
using Diagnostics = System.Diagnostics; // NOTE: Need this to get around UnityEngine.Debug confusion!

using UnityEngine;

public class InternalInterstitialAdvisorProductLuckyEvent : InternalInterstitialPopupBase
{
	public override string Identifier { get { return "PopupAdvisorProductLuckyEvent"; } }

	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialAdvisorProductLuckyEvent::TimeCanShow";
	public static double TimeCanShow
	{
		get { return SaveSystem.get_double(SAVE_KEY_TIME_CAN_SHOW); }
		set { SaveSystem.set_double(SAVE_KEY_TIME_CAN_SHOW, value); }
	}

	public static double SecondsUntilCanShow { get { return Math.Max(0d, TimeCanShow - Main.CurrentTime); } }

	// DEBUG
	[Diagnostics.Conditional("DEBUG")]
	[Diagnostics.Conditional("UNITY_EDITOR")]
	public static void debug_show_early(double seconds, bool ignore_conditions = false)
	{
		// Moves the cooldown and also preselects a product, so show can be called right after
		// without going through can_show.
		TimeCanShow = Main.CurrentTime + seconds;
		assign_product();
	}

	// PRIVATE METHODS

	private static List<ProductIAPCurrencyPremium> s_products = null;
	private static ProductIAPCurrencyPremium s_product = null;
	/// <summary>
	/// The list is built from ADVISOR_PRODUCT_LUCKY_EVENT_PACKS on the first call and cached in the
	/// static field. The product is reselected on each call from the price tier that
	/// ProductTier.Zero maps to.
	/// </summary>
	private static void assign_product()
	{
		// Get the lucky event pack product for the tier zero price

		if (s_products == null)
			s_products = ProductManager.build_list_product_iap_currency_premium(ABVariables.ADVISOR_PRODUCT_LUCKY_EVENT_PACKS);

		PriceTier pricetier = ProductManager.get_price_tier(ProductTier.Zero);
		s_product = ProductIAPCurrencyPremium.get_product(s_products, pricetier);
	}

	/*
	 * PUBLIC INTERFACE
	 */

	// InternalInterstitialBase - Override

	public override bool can_show()
	{
		// Base class requirements
		if (!base.can_show())
			return false;

		// Need Internet connection!
		if (!NetworkStateManager.isConnected)
			return false;

		// Show time
		if (SecondsUntilCanShow > 0d)
			return false;

		// Don't offer til player has a collected Lucky Event
		if (Statistics.get_num_lucky_events_collected(KingdomManager.ActiveLineage) == 0)
			return false;

		// Product to display
		assign_product();
		return (s_product != null);
	}

	public override void show(string placement_alias, string placement_id)
	{
		WidgetProductIAP.on_purchase_click_event += on_purchase_click_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		PopupManager.show<PopupAdvisorProductLuckyEvent>(s_product, UIShowSource.InternalInterstitial);

		TimeCanShow = Main.CurrentTime + ABVariables.ADVISOR_PRODUCT_LUCKY_EVENT_INTERSTITIAL_COOLDOWN.Value;
		base.show(placement_alias, placement_id);
	}

	private void on_purchase_click_listener(WidgetProductIAP product)
	{
		WidgetProductIAP.on_purchase_click_event -= on_purchase_click_listener;
		on_click("PurchaseButton");
	}

	/// <summary>
	/// Only a PopupAdvisorProductLuckyEvent dismissal detaches both listeners and ends the
	/// interstitial; a purchase click alone leaves the dismiss listener attached.
	/// </summary>
	private void on_popup_dismiss_listener(PopupBase popup)
	{
		if (!(popup is PopupAdvisorProductLuckyEvent))
			return;

		WidgetProductIAP.on_purchase_click_event -= on_purchase_click_listener;
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		dismiss();
	}
}
