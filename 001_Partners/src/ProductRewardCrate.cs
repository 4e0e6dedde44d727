/*
 * Sells reward crates for crate keys, with a price per tier that grows geometrically with
 * purchases made since the last reset. setup builds the save keys for the counter and reset timer
 * from the tier name, so it must run before those values are read. update_price moves the reset
 * time to midnight, zeroes the counter once that time has passed, and recomputes the price from
 * A/B values and advisor perks. finalize_purchase increments the counter; the higher price appears
 * only after the next update_price call.
 */
using System;
using UnityEngine;

public class ProductRewardCrate : ProductStandard
{
	private const string SAVE_KEY_COUNTER = "ProductRewardCrate::Counter{0}";
	private const string SAVE_KEY_TIMER = "ProductRewardCrate::Timer{0}";

	private const string SAVE_KEY_NUM_BRONZE = "ProductRewardCrate::NumSoftOneFive";

	private string m_save_key_purchase_counter;
	private string m_save_key_purchase_timer;

	[SerializeField] private TierType m_tier_type = TierType.Invalid;

	public TierType TierType { get { return m_tier_type; }}
	/// <summary>
	/// Both saved values use keys that stay null until setup has formatted them.
	/// </summary>
	public int PurchaseCounter { get { return SaveSystem.get_int(m_save_key_purchase_counter, 0); } private set { SaveSystem.set_int(m_save_key_purchase_counter, value); }}
	public double PurchaseTimer { get { return SaveSystem.get_double(m_save_key_purchase_timer, 0D); } private set { SaveSystem.set_double(m_save_key_purchase_timer, value); }}

	public override void setup()
	{
		m_save_key_purchase_counter = string.Format(SAVE_KEY_COUNTER, EnumCache.TIER_TYPE[TierType]);
		m_save_key_purchase_timer = string.Format(SAVE_KEY_TIMER, EnumCache.TIER_TYPE[TierType]);
		update_price();
		clamp_tier_type();
		base.setup();
	}

	public override void finalize_purchase(ProductSource source, bool is_gift = false)
	{
		if(finalize_purchase_price(source, is_gift) == false)
		{
			return;
		}
		++PurchaseCounter;
		base.finalize_purchase(source, is_gift);
	}

	public void update_price()
	{
		IsAffectedByAdvisorPerk = false;
		// Computed once, so both checks below compare against the timer as it was before either of
		// them changes it.
		double time_remaining = PurchaseTimer - Main.CurrentTime;
		// A reset time more than a day ahead is pulled back to midnight, unless the clock has been
		// flagged as tampered with.
		if((time_remaining > Main.SECONDS_PER_DAY) && (Main.IsTimeCheater == false))
		{
			PurchaseTimer = Main.Midnight;
		}
		// Once the reset time has passed, the counter restarts at 0 and the next reset is set to
		// midnight.
		if(time_remaining < 0D)
		{
			PurchaseTimer = Main.Midnight;
			PurchaseCounter = 0;
		}
		double amount = m_price.Amount;
		double coefficient = 1D;
		switch(TierType)
		{
			case TierType.Bronze: { amount = ABVariables.SOCIAL_REWARD_CRATE_PRICE_BRONZE.Value; coefficient = ABVariables.SOCIAL_REWARD_CRATE_COEFFICIENT_BRONZE.Value; break; }
			case TierType.Silver: { amount = ABVariables.SOCIAL_REWARD_CRATE_PRICE_SILVER.Value; coefficient = ABVariables.SOCIAL_REWARD_CRATE_COEFFICIENT_SILVER.Value; break; }
			case TierType.Gold:   { amount = ABVariables.SOCIAL_REWARD_CRATE_PRICE_GOLD.Value;   coefficient = ABVariables.SOCIAL_REWARD_CRATE_COEFFICIENT_GOLD.Value;   break; }
		}
		// E.g. price 10, coefficient 1.5 and two purchases give 10 × 1.5² = 22.5.
		amount *= System.Math.Pow(coefficient, PurchaseCounter);
		// The global perk and then the tier perk multiply in turn, e.g. 22.5 × 0.9 × 0.8 = 16.2,
		// which rounds up to 17 keys.
		amount = apply_perk(TierType.Global, amount);
		amount = apply_perk(m_tier_type, amount);
		m_price = new PlayerResourceChangeData(PlayerResourceType.CrateKey, System.Math.Ceiling(amount));
	}

	private double apply_perk(TierType tier_type, double price)
	{
		double coefficient = AdvisorManager.get_total_value(PerkType.RewardCrateProductPrice, KingdomManager.ActiveLineage, KingdomType.Invalid, null, tier_type);
		// Coefficients outside the open range 0 to 1 leave the price unchanged and do not set the
		// perk flag.
		if((coefficient > 0.0D) && (coefficient < 1.0D))
		{
			price *= coefficient;
			IsAffectedByAdvisorPerk = true;
		}
		return price;
	}

	private void clamp_tier_type()
	{
		switch(m_tier_type)
		{
			case TierType.Bronze:
			case TierType.Silver:
			case TierType.Gold:
			{
				break;
			}
			default: { m_tier_type = TierType.Bronze; break; }
		}
	}
}
