/*
 * Turns a store in-app offer into a game product. setup looks up the offer through IAPHelper by
 * offer and sale name, subscribes to the shared purchase-success event and derives a price tier
 * from the offer's USD price. It also reads the base premium amount from the offer's consumable
 * info under OfferKey. finalize_purchase only records the source and starts the store purchase.
 * The game-side reward, base.finalize_purchase, runs later, when the success event reports this
 * product's offer. The display prefix, amount and appraisal strings are parsed lazily from the
 * offer's price text and cached in fields.
 */
using System;
using System.Text;
using UnityEngine;

[Serializable]
public abstract class ProductIAP : ProductBase
{
	protected const string OFFER_ID_TEMPLATE = "{0}Variant{1}";
	protected const string OFFER_ID_PACK_TEMPLATE = "{0}{1}";
	protected const string OFFER_ID_SALE_TEMPLATE = "{0}Sale{1}";

	private int m_base_amount = 0;
	private ProductSource m_product_source = ProductSource.Invalid;
	private string m_display_price_appraisal = string.Empty;
	private string m_display_price_amount = string.Empty;
	private string m_display_price_prefix = string.Empty;

	protected abstract string OfferKey { get; }
	protected abstract string OfferName { get; }
	protected abstract string SaleName { get; }

	public PriceTier PriceTier { get; private set; }
	public string DisplayPrice { get {
		// A prefix longer than one character gets a space before the amount, while a single symbol
		// is joined directly: "$" and "4.99" give "$4.99". If both parts are empty, the localized
		// buy label is shown.
		string text = string.Format("{0}{1}{2}", DisplayPricePrefix, (DisplayPricePrefix.Length > 1) ? " " : string.Empty, DisplayPriceAmount);
		if(string.IsNullOrEmpty(text))
		{
			return Localization.Get("LABEL_BUY");
		}
		return text;
	}}
	public string DisplayPriceAmount { get {
		// An empty cache triggers a parse; when the offer has no price text the fields stay empty,
		// so every read parses again.
		if(string.IsNullOrEmpty(m_display_price_amount))
		{
			fetch_display_price();
		}
		return m_display_price_amount;
	}}
	public string DisplayPricePrefix { get {
		if(string.IsNullOrEmpty(m_display_price_prefix))
		{
			fetch_display_price();
		}
		return m_display_price_prefix;
	}}
	public string Appraisal { get {
		if(string.IsNullOrEmpty(m_display_price_appraisal))
		{
			// Values the bundle as base premium amount times the per-premium price plus each
			// gift's appraisal, then rounds up and subtracts 0.01, e.g. 7.3 becomes 8 and then
			// 7.99.
			double amount = (double)(m_base_amount * ProductManager.calculate_price_per_currency_premium());
			for(int ii = 0; ii < Gifts.Count; ++ii)
			{
				if(Gifts[ii] != null)
				{
					amount += Gifts[ii].appraise();
				}
			}
			amount = (System.Math.Ceiling(amount) - 0.01D);
			m_display_price_appraisal = string.Format("{0}{1}{2}", DisplayPricePrefix, (DisplayPricePrefix.Length > 1) ? " " : string.Empty, amount.ToString("0.00"));
			// Supports the way other countries put the commas and periods
			if(DisplayPrice.Contains(","))
			{
				// Swaps every period for a comma, e.g. "7.99" becomes "7,99", whenever the store
				// price text contains a comma.
				m_display_price_appraisal = m_display_price_appraisal.Replace('.',',');
			}
		}
		return m_display_price_appraisal;
	}}

	public IAPOffer Offer { get { return IAPHelper.get_offer(OfferName, SaleName); }}

	public override bool IsOnSale { get { return CurrencyPremiumSale.IsAvailable; }}

	public virtual PlayerResourceType PlayerResourceType { get { return PlayerResourceType.Invalid; }}

	public override void setup()
	{
		base.setup();
		setup_gifts();
		// Without an offer there is no success subscription, and PriceTier and m_base_amount keep
		// their earlier values.
		if(Offer == null)
		{
			return;
		}
		IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;
		PriceTier = PriceTier.One;
		// Tier One's USD price is the fallback when USDPrice does not parse; float.TryParse uses
		// the current culture.
		float price_value = (float) ProductManager.USD_PRICE[PriceTier.One];
		float parsed_price;
		if(float.TryParse(Offer.USDPrice, out parsed_price))
		{
			price_value = parsed_price;
		}
		PriceTier = ProductManager.get_price_tier(price_value);
		// If OfferKey is missing, TryGetValue sets m_base_amount to 0.
		Offer.consumable_info.TryGetValue(OfferKey, out m_base_amount);
	}

	public override void finalize_purchase(ProductSource source, bool is_gift = false)
	{
		m_product_source = source;
		// Grants nothing here; the reward waits for on_purchase_successful_listener.
		Offer.purchase(null);
	}

	public double get_amount(PlayerResourceType player_resource_type = PlayerResourceType.CurrencyPremium, bool include_gifts = true, bool include_vip = true)
	{
		double total = 0D;
		// Premium currency counts the base amount plus a VIP bonus rounded up, e.g. base 100 with
		// coefficient 0.15 gives 100 + 15 = 115; gifts then add their amount of the requested
		// resource.
		if(player_resource_type == PlayerResourceType.CurrencyPremium)
		{
			total += m_base_amount;
			if(include_vip)
			{
				total += System.Math.Ceiling(VIPManager.CoefficientCurrencyPremium * m_base_amount);
			}
		}
		if(include_gifts && (Gifts != null))
		{
			total += GameHelperTycoon.get_amount(Gifts, player_resource_type, include_vip);
		}
		return total;
	}

	public float get_percent_free()
	{
		if(IsOnSale == false)
		{
			return 0f;
		}
		IAPOffer product_sale = IAPHelper.get_offer(SaleName, null);
		if(product_sale == null)
		{
			return 0f;
		}
		IAPOffer product_base = IAPHelper.get_offer(OfferName, null);
		if(product_base == null)
		{
			return 0f;
		}
		int product_sale_premium = 0;
		if(product_sale.consumable_info.TryGetValue(OfferKey, out product_sale_premium) == false)
		{
			return 0f;
		}
		int product_base_premium = 0;
		if(product_base.consumable_info.TryGetValue(OfferKey, out product_base_premium) == false)
		{
			return 0f;
		}
		// Share of extra premium in the sale offer over the base offer, e.g. sale 120 against base
		// 100 gives 0.2.
		return ((float)(product_sale_premium - product_base_premium) / (float)product_base_premium);
	}

	protected virtual void on_purchase_successful()
	{
		base.finalize_purchase(m_product_source, false);
	}

	protected virtual ABVariableInt fetch_abv(GiftWithPurchaseType gift_with_purchase_type)
	{
		return null;
	}

	protected virtual void setup_gifts()
	{
		// Stops at the first gift whose setup returns false, so the gifts after it are not set up.
		for(int ii = 0; ii < Gifts.Count; ++ii)
		{
			if(Gifts[ii].setup() == false)
			{
				break;
			}
		}
	}

	protected void setup_gift(GiftWithPurchaseType gift_with_purchase_type)
	{
		// Adds the A/B value, as this product's PlayerResourceType, to the first gift of the given
		// type; nothing happens if the subclass returns no variable or no such gift exists.
		ABVariableInt abv = fetch_abv(gift_with_purchase_type);
		if(abv == null)
		{
			return;
		}
		GiftWithPurchase gift = Gifts.Find(x => (x.GiftWithPurchaseType == gift_with_purchase_type));
		if(gift == null)
		{
			return;
		}
		gift.add_amount(PlayerResourceType, abv.Value);
	}

	private void on_purchase_successful_listener(IAPOffer offer)
	{
		// The success event is shared by every IAP product, so only the product whose offer
		// matches goes on to grant its reward.
		if(offer != Offer)
		{
			return;
		}
		on_purchase_successful();
	}

	private void fetch_display_price()
	{
		// The editor shows the USD price text, while builds show the store's localized price.
		string price = (Offer == null) ? string.Empty : (Application.isEditor ? Offer.USDPrice : Offer.Price);
		if(string.IsNullOrEmpty(price))
		{
			m_display_price_appraisal = string.Empty;
			m_display_price_amount = string.Empty;
			m_display_price_prefix = string.Empty;
			return;
		}
		StringBuilder sb_prefix = new StringBuilder(price.Length);
		StringBuilder sb_amount = new StringBuilder(price.Length);
		// Characters before the first digit, period or comma form the prefix, and digits, periods
		// and commas form the amount. Any other character after the amount has started is dropped:
		// "€4,99" gives "€" and "4,99", while "4,99 €" gives an empty prefix.
		for(int ii = 0; ii < price.Length; ++ii)
		{
			char c = price[ii];
			if(char.IsDigit(c) || (c == '.') || (c == ','))
			{
				sb_amount.Append(c);
			}else if(sb_amount.Length == 0)
			{
				sb_prefix.Append(c);
			}
		}
		m_display_price_amount = sb_amount.ToString();
		m_display_price_prefix = sb_prefix.ToString();
	}
}
