/*
 * Sells gacha spins that award an advisor of the bronze, silver or gold tier. update_price picks
 * the price in this order: one token of the tier if the player holds one, else one unit of the
 * active soft currency for bronze, else an A/B premium price, using the sale price while a gacha
 * sale runs. That premium price may be lowered by an advisor perk and is rounded up.
 * finalize_purchase charges the price, asks AdvisorManager.Gacha to award an advisor and refunds
 * the price if that fails. A bronze spin priced in soft currency is time based: its price is
 * handed back and a cooldown timestamp, kept separately for each soft currency, limits it instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProductAdvisorGachaSpin : ProductStandard
{
	/// <summary>
	/// Tier to the token that pays for one spin of it; Invalid has no entry, so indexing with an
	/// unclamped tier throws KeyNotFoundException.
	/// </summary>
	public static readonly Dictionary<TierType, PlayerResourceType> TOKEN_TYPE = new Dictionary<TierType, PlayerResourceType>
	{
		{ TierType.Bronze, PlayerResourceType.TokenGachaBronze },
		{ TierType.Silver, PlayerResourceType.TokenGachaSilver },
		{ TierType.Gold, PlayerResourceType.TokenGachaGold },
	};
	/// <summary>
	/// One cooldown timestamp key per soft currency, so switching the active soft currency switches
	/// to a separate bronze timer.
	/// </summary>
	public static readonly Dictionary<PlayerResourceType, string> SAVE_KEY_TIME_AVAIALABLE = new Dictionary<PlayerResourceType, string>
	{
		{ PlayerResourceType.CurrencySoftA, "ProductAdvisorGachaSpin::TimeAvailableA" },
		{ PlayerResourceType.CurrencySoftB, "ProductAdvisorGachaSpin::TimeAvailableB" },
		{ PlayerResourceType.CurrencySoftC, "ProductAdvisorGachaSpin::TimeAvailableC" },
	};

	[SerializeField] private TierType m_tier_type = TierType.Invalid;

	public TierType TierType { get { return m_tier_type; }}
	public override LineageType LineageType { get { return KingdomManager.ActiveLineage; }}

	public string DescriptionLocked { get {
		return IsLocked ? Localization.Format("DESCRIPTION_LOCKED_CURRENCY_SOFT", StringDefinitions.build_string(PlayerResourceType.CurrencySoftA, ABVariables.ADVISOR_SPIN_PRICE_BRONZE.Value)) : string.Empty;
	}}

	/// <summary>
	/// Locked only before the first purchase of a time-based spin, while the player's maximum
	/// recorded soft currency A has stayed below the bronze spin price.
	/// </summary>
	public bool IsLocked { get { return (NumPurchases == 0) && IsTimeBased && (Statistics.get_max_amount(PlayerResourceType.CurrencySoftA) < ABVariables.ADVISOR_SPIN_PRICE_BRONZE.Value); }}
	public bool IsTimeBased { get { return (TierType == TierType.Bronze) && PlayerResourceManager.is_currency_soft(Price.PlayerResourceType); }}

	public double SecondsRemaining { get {
		if(IsTimeBased == false)
		{
			return 0D;
		}
		// Goes negative once the cooldown has passed, e.g. TimeAvailable 1000 and CurrentTime 1200
		// give -200; a never-saved timer reads 0 and so counts as available.
		return (TimeAvailable - Main.CurrentTime);
	}}

	public double TimeAvailable
	{
		get { return IsTimeBased ? SaveSystem.get_double(SAVE_KEY_TIME_AVAIALABLE[KingdomManager.ActiveCurrencySoft], 0D) : 0D; }
		private set { if(IsTimeBased) SaveSystem.set_double(SAVE_KEY_TIME_AVAIALABLE[KingdomManager.ActiveCurrencySoft], value); }
	}

	/// <summary>
	/// Currencies without a timer key get a full year in seconds, so callers see the spin as far
	/// off; the others get the stored time minus now.
	/// </summary>
	public static double get_seconds_remaining(PlayerResourceType player_resource_type)
	{
		if(SAVE_KEY_TIME_AVAIALABLE.ContainsKey(player_resource_type) == false)
		{
			return (365D * Main.SECONDS_PER_DAY);
		}
		return (SaveSystem.get_double(SAVE_KEY_TIME_AVAIALABLE[player_resource_type], 0D) - Main.CurrentTime);
	}

	public override void setup()
	{
		base.setup();
		// A cooldown more than a day ahead is pulled back to Main.Midnight, unless the clock has
		// been flagged as tampered with.
		if((SecondsRemaining > Main.SECONDS_PER_DAY) && (Main.IsTimeCheater == false))
		{
			TimeAvailable = Main.Midnight;
		}
		clamp_tier_type();
	}

	public override void finalize_purchase(ProductSource source, bool is_gift = false)
	{
		if(finalize_purchase_price(source, is_gift) == false)
		{
			return;
		}
		// Any exception from award_advisor is caught and handled the same way as a null
		// SelectedAdvisor: the charged price is refunded.
		bool error = false;
		try
		{
			AdvisorManager.Gacha.award_advisor(m_tier_type);
		}
		catch(Exception)
		{
			error = true;
		}
		if(error || (AdvisorManager.Gacha.SelectedAdvisor == null))
		{
			// refund the price if no advisor could be awarded
			PlayerResourceManager.add_amount(Price, transpose_source(source));
			return;
		}
		if(IsTimeBased)
		{
			// finalize_purchase_price already removed this price, so adding it back makes the
			// time-based spin free. The cooldown is the only limit: a 3600 cooldown at CurrentTime
			// 5000 stores 8600.
			PlayerResourceManager.add_amount(Price, PlayerResourceSource.ProductGacha);
			TimeAvailable = (Main.CurrentTime + ABVariables.ADVISOR_GACHA_TIME_SPIN_COOLDOWN.Value);
		}
		base.finalize_purchase(source, is_gift);
	}

	public void update_price()
	{
		IsAffectedByAdvisorPerk = false;
		// A held token wins over any currency price, and on this path the perk flag stays false.
		if(PlayerResourceManager.has_amount(TOKEN_TYPE[TierType], 1D))
		{
			m_price = new PlayerResourceChangeData(TOKEN_TYPE[TierType], 1D);
			return;
		}
		if(TierType == TierType.Bronze)
		{
			m_price = new PlayerResourceChangeData(KingdomManager.ActiveCurrencySoft, 1D);
			return;
		}
		// Starts from the serialized amount, which stays as it is for any tier the switches below
		// don't list.
		double amount = m_price.Amount;
		if(AdvisorGachaSale.IsAvailable)
		{
			switch(TierType)
			{
				case TierType.Silver: { amount = ABVariables.ADVISOR_GACHA_SALE_SPIN_PRICE_SILVER.Value; break; }
				case TierType.Gold:   { amount = ABVariables.ADVISOR_GACHA_SALE_SPIN_PRICE_GOLD.Value; break; }
			}
		}else
		{
			switch(TierType)
			{
				case TierType.Silver: { amount = ABVariables.ADVISOR_SPIN_PRICE_SILVER.Value; break; }
				case TierType.Gold:   { amount = ABVariables.ADVISOR_SPIN_PRICE_GOLD.Value; break; }
			}
		}
		double coefficient = AdvisorManager.get_total_value(PerkType.GachaProductPrice, KingdomManager.ActiveLineage, KingdomType.Invalid, null, TierType);
		// Only a coefficient strictly between 0 and 1 counts, e.g. 250 × 0.85 = 212.5, which
		// rounds up to 213 premium; 0 or 1 or more leaves the price as it is.
		if((coefficient > 0.0D) && (coefficient < 1.0D))
		{
			amount *= coefficient;
			IsAffectedByAdvisorPerk = true;
		}
		m_price = new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, System.Math.Ceiling(amount));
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
			// Any serialized tier other than the three spin tiers is forced to Bronze.
			default: { m_tier_type = TierType.Bronze; break; }
		}
	}
}
