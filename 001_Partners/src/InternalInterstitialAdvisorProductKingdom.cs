/*
 * Offers a premium-currency pack matched to the player's highest-earning kingdom as an internal
 * interstitial. PRODUCT_KEYS maps kingdom types to product keys; build_products resolves these
 * once into the static s_products map. assign_product looks up the kingdom with the highest income
 * per second in the active lineage. can_show requires the base checks, a network connection and an
 * expired cooldown, then succeeds only if a product was found for that kingdom. show opens the
 * popup with s_product, hooks purchase-click and dismiss listeners and restarts the persisted
 * cooldown.
 */
using System; 
using System.Diagnostics;
using System.Collections.Generic;
using Diagnostics = System.Diagnostics; // NOTE: Need this to get around UnityEngine.Debug confusion!

using UnityEngine;

public class InternalInterstitialAdvisorProductKingdom : InternalInterstitialPopupBase
{
	public override string Identifier { get { return "PopupAdvisorProductKingdom"; } }

	/// <summary>
	/// Kingdom types missing from this table get no product, so can_show returns false while such a
	/// kingdom leads on income.
	/// </summary>
	private static readonly Dictionary<KingdomType, string> PRODUCT_KEYS = new Dictionary<KingdomType, string>
	{
		{ KingdomType.DustValley, "CurrencyPremiumPackTierZeroPriceZeroB" },
		{ KingdomType.MotoCity, "CurrencyPremiumPackTierZeroPriceOneB" },
		{ KingdomType.CapitalistHill, "CurrencyPremiumPackTierZeroPriceTwoB" },
		{ KingdomType.MoneyWood, "CurrencyPremiumPackTierZeroPriceThreeB" },
		{ KingdomType.Tapan, "CurrencyPremiumPackTierZeroPriceFourB" },
		{ KingdomType.TycoonIsland, "CurrencyPremiumPackTierZeroPriceFiveB" },
		{ KingdomType.SkyForceOne, "CurrencyPremiumPackTierZeroPriceThreeF" },
		{ KingdomType.Moonwaukee, "CurrencyPremiumPackTierZeroPriceFourF" },
		{ KingdomType.Marstropolis, "CurrencyPremiumPackTierZeroPriceFiveF" },
	};

	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialAdvisorProductKingdom::TimeCanShow";
	public static double TimeCanShow
	{
		get { return SaveSystem.get_double(SAVE_KEY_TIME_CAN_SHOW); }
		set { SaveSystem.set_double(SAVE_KEY_TIME_CAN_SHOW, value); }
	}

	public static double SecondsUntilCanShow { get { return Math.Max(0d, TimeCanShow - Main.CurrentTime); } }

	// DEBUG
	[Diagnostics.Conditional("UNITY_EDITOR")]
	[Diagnostics.Conditional("DEBUG")]
	public static void debug_show_early(double seconds, bool ignore_conditions = false)
	{
		TimeCanShow = Main.CurrentTime + seconds;
		assign_product();
	}

	// PRIVATE METHODS

	private static Dictionary<KingdomType, ProductIAPCurrencyPremium> s_products = null;
	private static ProductIAPCurrencyPremium s_product = null;
	/// <summary>
	/// Runs on every can_show, so the kingdom choice follows current income; s_products is built
	/// lazily on first use and then reused.
	/// </summary>
	private static void assign_product()
	{
		// Get the product for the kingdom with the highest income
		if (s_products == null)
			build_products();

		s_product = null;

		KingdomType kingdom_type = Statistics.get_max_income_per_second_kingdom_type(KingdomManager.ActiveLineage);
		// TryGetValue sets s_product to null on a miss, which is what makes can_show fail.
		s_products.TryGetValue(kingdom_type, out s_product);
	}

	private static void build_products()
	{
		// Init map
		s_products = new Dictionary<KingdomType, ProductIAPCurrencyPremium>(PRODUCT_KEYS.Count);

		// Init each product
		foreach (var entry in PRODUCT_KEYS)
			s_products[entry.Key] = ProductManager.get_product(ProductIAPCurrencyPremium.get_product_vairant(entry.Value));
	}

	// PUBLIC INTERFACE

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

		// Product to display
		assign_product();
		return (s_product != null);
	}

	public override void show(string placement_alias, string placement_id)
	{
		WidgetProductIAP.on_purchase_click_event += on_purchase_click_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		PopupManager.show<PopupAdvisorProductKingdom>(s_product, UIShowSource.InternalInterstitial);

		TimeCanShow = Main.CurrentTime + ABVariables.ADVISOR_PRODUCT_KINGDOM_INTERSTITIAL_COOLDOWN.Value;
		base.show(placement_alias, placement_id);
	}

	/// <summary>
	/// The event is static, so a purchase click on any WidgetProductIAP fires this while
	/// subscribed; it reports once and unsubscribes.
	/// </summary>
	private void on_purchase_click_listener(WidgetProductIAP product)
	{
		WidgetProductIAP.on_purchase_click_event -= on_purchase_click_listener;
		on_click("PurchaseButton");
	}
	
	private void on_popup_dismiss_listener(PopupBase popup)
	{
		if (!(popup is PopupAdvisorProductKingdom))
			return;

		WidgetProductIAP.on_purchase_click_event -= on_purchase_click_listener;
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		dismiss();
	}
}
