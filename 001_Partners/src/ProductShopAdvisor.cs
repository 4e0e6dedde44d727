/*
 * Sells one copy of a specific advisor for premium currency, with a price that rises with each
 * purchase inside a 24-hour window. refresh resolves the advisor from the variant, unless it is a
 * custom one set through set_advisor. It then builds per-advisor save keys for the window's
 * purchase count and end time, and prices the advisor by rarity. finalize_purchase charges the
 * price unless the purchase is a gift, opens the window on the first buy, and adds to both the
 * window count and the advisor's own count.
 */
using UnityEngine;

public class ProductShopAdvisor : ProductShop
{
	private const string SAVE_KEY_COUNT = "ProductShopAdvisor::Count{0}";
	private const string SAVE_KEY_TIME = "ProductShopAdvisor::Time{0}";

	private string m_save_key_count;
	private string m_save_key_time;

	public AdvisorBase Advisor { get; private set; }
	public override bool IsAvailable { get { return (Advisor != null); } }
	public override LineageType LineageType { get { return (Advisor != null) ? Advisor.LineageType : LineageType.Invalid; } }

	public override string ConfirmDescription00 { get {
		string template = Localization.Get(Advisor.IsUnlocked ? "DESCRIPTION_CONFIRM_PURCHASE_ADVISOR_01" : "DESCRIPTION_CONFIRM_PURCHASE_ADVISOR_00");
		return string.Format(template, Advisor.DisplayName, StringDefinitions.build_string(Price, 0, 2));
	}}
	public override string ConfirmDescription01 { get { return string.Empty; }}

	public override double Amount { get { return 1d; }}
	public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.Invalid; }}

	public int DailyCounter {
		get { return SaveSystem.get_int(m_save_key_count, 0); }
		private set { SaveSystem.set_int(m_save_key_count, value); }
	}

	public override void refresh()
	{
		base.refresh();
		if(ProductVariant != Variant.AdvisorCustom)
		{
			Advisor = ProductManager.get_advisor(ProductVariant);
		}
		// Without an advisor, keys and price are not set and IsAvailable reports false.
		if(Advisor == null)
		{
			return;
		}
		m_display_name_localized = m_confirm_title = Advisor.DisplayName;
		set_keys();
		set_price();
	}

	public override void finalize_purchase(ProductSource source, bool is_gift = false)
	{
		if(Advisor == null)
		{
			return;
		}
		if(is_gift == false)
		{
			if(PlayerResourceManager.remove_amount(Price, transpose_source(source)) == false)
			{
				return;
			}
		}
		// The window starts at the first purchase and lasts 24 hours from then, not until
		// midnight.
		if(DailyCounter == 0)
		{
			SaveSystem.set_double(m_save_key_time, Main.CurrentTime + Main.SECONDS_PER_DAY);
		}
		// The price does not go up until refresh runs set_price again.
		DailyCounter += (int)Amount;
		Advisor.increment_count((int)Amount, AdvisorBase.transpose_source(source));
		base.finalize_purchase(source, is_gift);
	}

	public void set_advisor(AdvisorBase advisor)
	{
		if(advisor == null)
		{
			return;
		}
		// Fixed advisor variants keep their advisor; only other variants become custom.
		if(ProductVariant >= Variant.AdvisorOne &&
		   ProductVariant <= Variant.AdvisorSix)
		{
			return;
		}
		ProductVariant = Variant.AdvisorCustom;
		Advisor = advisor;
		refresh();
	}

	private void set_keys()
	{
		m_save_key_count = string.Format(SAVE_KEY_COUNT, Advisor.UniqueID);
		m_save_key_time = string.Format(SAVE_KEY_TIME, Advisor.UniqueID);
		// Once the window has ended, both keys are deleted so DailyCounter reads 0 again; a time
		// that was never saved reads 0 and is cleared the same way.
		if((SaveSystem.get_double(m_save_key_time, 0D) - Main.CurrentTime) < 0)
		{
			SaveSystem.delete_key(m_save_key_count, SaveKeyType.Other);
			SaveSystem.delete_key(m_save_key_time, SaveKeyType.Other);
		}
	}

	private void set_price()
	{
		double amount = 0;
		// A rarity that is not listed gives a price of 0.
		switch(Advisor.Rarity)
		{
			case AdvisorRarity.OneStar:     amount = ABVariables.ADVISOR_SHOP_PRICE_ONE_STAR.Value;   break;
			case AdvisorRarity.TwoStar:     amount = ABVariables.ADVISOR_SHOP_PRICE_TWO_STAR.Value;   break;
			case AdvisorRarity.ThreeStar:   amount = ABVariables.ADVISOR_SHOP_PRICE_THREE_STAR.Value; break;
			case AdvisorRarity.FourStar:    amount = ABVariables.ADVISOR_SHOP_PRICE_FOUR_STAR.Value;  break;
		}
		amount *= System.Math.Pow(ABVariables.ADVISOR_SHOP_PRICE_COEFFICIENT.Value, DailyCounter);
		// E.g. price 100, coefficient 2 and one purchase in the window give 200; Math.Round rounds
		// midpoints to even, so 2.5 becomes 2.
		m_price = new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, System.Math.Round(amount));
	}
}
