/*
 * Chooses which premium-currency starter pack is offered. setup hooks level changes, reads the
 * pipe-separated variant list from an AB variable, keeps the products flagged as starter packs and
 * records their lowest and highest price tiers. refresh_product lowers a target tier the longer
 * the pack has been available, then falls back through later tiers until one has products. It
 * rotates through that tier's products on a saved cooldown and marks only the chosen one
 * available. Saved indices, timestamps and a cycle count carry the rotation across sessions and
 * stop it after as many cycles as there are products.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class StarterPack
{
	private const string SAVE_KEY_NUM_PRODUCTS_CYCLED = "StarterPack::NumProductsCycled";
	private const string SAVE_KEY_TIME_FIRST_AVAILABLE = "StarterPack::TimeFirstAvailable";
	private const string SAVE_KEY_TIME_NEXT_CYCLE = "StarterPack::TimeNextCycle";

	/// <summary>
	/// One saved rotation index per price tier, so each tier resumes where it left off.
	/// </summary>
	private static readonly Dictionary<PriceTier, string> SAVE_KEY_IAP_INDEX = new Dictionary<PriceTier, string>() {
		{PriceTier.One, "StarterPack::IndexOne"},
		{PriceTier.Two, "StarterPack::IndexTwo"},
		{PriceTier.Five, "StarterPack::IndexFive"},
		{PriceTier.Ten, "StarterPack::IndexTen"},
		{PriceTier.Twenty, "StarterPack::IndexTwenty"},
		{PriceTier.TwentyFive, "StarterPack::IndexTwentyFive"},
		{PriceTier.Fifty, "StarterPack::IndexFifty"},
		{PriceTier.Hundred, "StarterPack::IndexHundred"}
	};
	
	private static List<ProductIAPCurrencyPremium> s_products = null;
	
	/// <summary>
	/// These start at opposite ends so setup's comparisons narrow them to the products' range; with
	/// no products they stay that way.
	/// </summary>
	private static PriceTier s_price_tier_max = PriceTier.One;
	private static PriceTier s_price_tier_min = PriceTier.Hundred;
	
	public static ProductIAPCurrencyPremium Product { get; private set; }

	public static bool IsAvailable
	{
		get
		{
			if(PlayerManager.Level < ABVariables.STARTER_PACK_REQUIRED_LEVEL.Value)
				return false;
				
			if(ProductVariant == ProductIAPCurrencyPremium.Variant.Invalid)
				return false;
			
			if(ProductManager.HasPurchasedProductIAP)
				return false;
				
			return true;
		}
	}
	
	public static ProductIAPCurrencyPremium.Variant ProductVariant { get { return Product != null ? Product.ProductVariant : ProductIAPCurrencyPremium.Variant.Invalid; } }
	
	public static double NumProductsCycled
	{
		get { return SaveSystem.get_double(SAVE_KEY_NUM_PRODUCTS_CYCLED, 0); }
		private set { SaveSystem.set_double(SAVE_KEY_NUM_PRODUCTS_CYCLED, value); }
	}

	/// <summary>
	/// Negative once the cycle time has passed; it is not clamped.
	/// </summary>
	public static double SecondsRemaining { get { return TimeNextCycle - Main.CurrentTime; } }
	
	public static double TimeFirstAvailable
	{
		// Reads as now while unsaved, so elapsed time is 0 until refresh_product saves it.
		get { return SaveSystem.get_double(SAVE_KEY_TIME_FIRST_AVAILABLE, Main.CurrentTime); }
		private set { SaveSystem.set_double(SAVE_KEY_TIME_FIRST_AVAILABLE, value); }
	}
	
	public static double TimeNextCycle
	{
		get { return SaveSystem.get_double(SAVE_KEY_TIME_NEXT_CYCLE, 0.0); }
		private set { SaveSystem.set_double(SAVE_KEY_TIME_NEXT_CYCLE, value); }
	}
	
	public static void setup()
	{
		add_listeners();

		// Created before the early returns, so refresh_product sees an empty list rather than
		// null.
		s_products = new List<ProductIAPCurrencyPremium>(20);

		if(ProductManager.HasPurchasedProductIAP)
			return;

		string product_variants_string = ((ABVariable<string>)ABVariables.STARTER_PACK_VARIANTS).Value;

		if(string.IsNullOrEmpty(product_variants_string))
			return;

		string[] product_variants_strings = product_variants_string.Split('|');
		
		for(int i = 0; i < product_variants_strings.Length; i++)
		{
			// Entries that don't parse to a variant, or whose product isn't a starter pack, are
			// skipped.
			ProductIAPCurrencyPremium.Variant variant = ProductIAPCurrencyPremium.get_product_vairant(product_variants_strings[i]);
			
			if(variant == ProductIAPCurrencyPremium.Variant.Invalid)
				continue;

			ProductIAPCurrencyPremium product = ProductManager.get_product(variant) as ProductIAPCurrencyPremium;
			
			if(product != null && product.IsStarterPack)
				s_products.Add(product);
		}

		for(int i = 0; i < s_products.Count; i++)
		{
			if(s_products[i].PriceTier < s_price_tier_min) s_price_tier_min = s_products[i].PriceTier;
			if(s_products[i].PriceTier > s_price_tier_max) s_price_tier_max = s_products[i].PriceTier;
		}
	}
	
	public static void refresh_product()
	{
		Product = null;

		if(s_products == null || s_products.Count == 0)
			return;

		// Every product is hidden first, so each early return below leaves none offered.
		for(int i = 0; i < s_products.Count; i++)
			s_products[i].IsAvailable = false;
			
		// Offering ends once as many cycles have run as there are starter-pack products.
		if(ProductManager.HasPurchasedProductIAP || NumProductsCycled >= s_products.Count)
			return;
		
		// Do not show to players below the required level
		if(PlayerManager.Level < ABVariables.STARTER_PACK_REQUIRED_LEVEL.Value)
			return;
		
		// Find all products w/ the target conversion amount
		List<ProductIAPCurrencyPremium> products = new List<ProductIAPCurrencyPremium>(10);
		PriceTier price_tier = fetch_price_tier();
		
		// Fallback to closest tier if none found
		PriceTier price_tier_fallback = price_tier;
		int product_count = s_products.Count;
		
		// Starts at the target tier and moves to the next enum value, wrapping from Hundred to
		// One, until a tier has products or the scan returns to the target.
		do
		{
			for(int i = 0; i < product_count; i++)
				if(s_products[i].PriceTier == price_tier_fallback)
					products.Add(s_products[i]);
			
			if(products.Count > 0)
			{
				break;
			}
			else
			{
				if(price_tier_fallback == PriceTier.Hundred)
					price_tier_fallback = PriceTier.One;				
				else
					price_tier_fallback++;
			}
		}
		while(!(price_tier_fallback == price_tier));

		if(products.Count == 0)
			return;
		
		// The index is read and saved under the tier actually found, not the target tier.
		int cycle_index = SaveSystem.get_int(SAVE_KEY_IAP_INDEX[price_tier_fallback], 0);
		
		// Setup initial next cycle time
		if(TimeNextCycle == 0)
			TimeNextCycle = Main.CurrentTime + ABVariables.STARTER_PACK_CYCLE_COOLDOWN.Value;

		// When the cooldown has passed, it restarts, the index moves to the next product in the
		// tier (wrapping to 0) and a cycle is counted. When the count reaches the product count,
		// Product stays null, e.g. the third cycle with three products.
		if(SecondsRemaining <= 0)
		{
			TimeNextCycle = Main.CurrentTime + ABVariables.STARTER_PACK_CYCLE_COOLDOWN.Value;

			if(++cycle_index >= products.Count)
				cycle_index = 0;
				
			if(++NumProductsCycled >= product_count)
				return;
		}

		// Keeps a saved index in range if this tier now has fewer products.
		cycle_index = Mathf.Clamp(cycle_index, 0, products.Count - 1);
		SaveSystem.set_int(SAVE_KEY_IAP_INDEX[price_tier_fallback], cycle_index);

		// Only the first offer records the start time used for price reductions.
		if(!SaveSystem.has_key(SAVE_KEY_TIME_FIRST_AVAILABLE, SaveKeyType.Other))
			TimeFirstAvailable = Main.CurrentTime;
		
		Product = products[cycle_index];
		Product.IsAvailable = true;
		Product.SortWeight = 0;
	}
	
	private static PriceTier fetch_price_tier()
	{
		// Starts at the highest available tier and drops up to three enum steps as elapsed time
		// passes the AB thresholds, each drop also allowed by the reduction cap. For example, time
		// between thresholds one and two with a cap of at least 1 drops one step. The clamp keeps
		// the result inside the products' tier range.
		PriceTier starter_pack_tier_current = s_price_tier_max;
		int starter_pack_tier_current_index = (int)starter_pack_tier_current;
		
		double time_elapsed_since_first_available = Main.CurrentTime - TimeFirstAvailable;
		
		if(time_elapsed_since_first_available < ABVariables.STARTER_PACK_CONVERSION_TIME_ONE.Value)
			{} // No price tier reduction
		else if(time_elapsed_since_first_available < ABVariables.STARTER_PACK_CONVERSION_TIME_TWO.Value && ABVariables.STARTER_PACK_MAX_PRICE_REDUCTIONS.Value >= 1)
			{ starter_pack_tier_current_index--; } // 1 price tier reduction
		else if(time_elapsed_since_first_available < ABVariables.STARTER_PACK_CONVERSION_TIME_THREE.Value && ABVariables.STARTER_PACK_MAX_PRICE_REDUCTIONS.Value >= 2)
			{ starter_pack_tier_current_index -= 2; } // 2 price tier reductions
		else if(ABVariables.STARTER_PACK_MAX_PRICE_REDUCTIONS.Value >= 3)
			{ starter_pack_tier_current_index -= 3; } // 3 price tier reductions

		return (PriceTier)Mathf.Clamp(starter_pack_tier_current_index, (int)s_price_tier_min, (int)s_price_tier_max);
	}

	private static void add_listeners()
	{
		PlayerManager.on_player_level_changed_event += on_player_level_changed_listener;
	}
	
	private static void on_player_level_changed_listener()
	{
		// A level-up can make the pack newly eligible; it refreshes only while nothing is offered.
		if(ProductManager.HasPurchasedProductIAP || PlayerManager.Level < ABVariables.STARTER_PACK_REQUIRED_LEVEL.Value)
			return;
			
		// Attempt a refresh if no product is available yet
		if(Product == null)
			refresh_product();
	}
}
