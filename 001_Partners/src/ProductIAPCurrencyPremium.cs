/*
 * A premium-currency in-app purchase product whose Variant value, grouped into numeric ranges,
 * decides whether it is a plain amount, a discount, a starter pack or a pack. Those ranges drive
 * the offer and sale names, which gifts are attached and which key is used to look up the A/B
 * amounts for bonus gifts. setup resets availability and flags festival and gold-empire variants
 * through ProductManager. A successful purchase credits the premium currency before the base
 * handler runs. Static helpers parse a Variant from a product string and pick the cheapest product
 * at or above a price tier.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class ProductIAPCurrencyPremium : ProductIAP
{
	/// <summary>
	/// Values are grouped by range: below 23 plain, 23 to 49 discounts, 50 to 99 starter packs, 100
	/// and up packs. IsVanilla, IsStarterPack, IsPack, IsVanillaDiscount and fetch_abv all test
	/// these bounds, so a new value must be placed inside the right range.
	/// </summary>
	public enum Variant
	{
		Invalid = -1,
		One = 1,
		Two = 2,
		Three = 3,
		Four = 4,
		Five = 5,
		Six = 6,
		Seven = 7,
		Eight = 8,

		/// <summary>
		/// Vanilla Discounts. Cannot exceed 50
		/// </summary>
		DiscountThree = 23,
		/// <summary>
		/// Each discount value is its plain value plus 20, e.g. DiscountFour is 24 against Four at
		/// 4.
		/// </summary>
		DiscountFour = 24,
		DiscountFive = 25,
		DiscountSix = 26,
		DiscountSeven = 27,
		DiscountEight = 28,

		/// <summary>
		/// Starter
		/// </summary>
		StarterPackOnePriceA = 50,
		StarterPackOnePriceB = 51,
		StarterPackOnePriceC = 52,
		StarterPackOnePriceD = 53,
		StarterPackTwoPriceA = 55,
		StarterPackTwoPriceB = 56,
		StarterPackTwoPriceC = 57,
		StarterPackTwoPriceD = 58,
		StarterPackThreePriceA = 60,
		StarterPackThreePriceB = 61,
		StarterPackThreePriceC = 62,
		StarterPackThreePriceD = 63,
		StarterPackFourPriceA = 65,
		StarterPackFourPriceB = 66,
		StarterPackFourPriceC = 67,
		StarterPackFourPriceD = 68,
		StarterPackFivePriceA = 70,
		StarterPackFivePriceB = 71,
		StarterPackFivePriceC = 72,
		StarterPackFivePriceD = 73,
		StarterPackSixPriceA = 75,
		StarterPackSixPriceB = 76,
		StarterPackSixPriceC = 77,
		StarterPackSixPriceD = 78,

		/// <summary>
		/// Pack Tier Zero
		/// </summary>
		PackTierZeroPriceZeroA = 100,
		/// <summary>
		/// Within tier zero each price uses one block of ten, e.g. 110 to 118 for price one.
		/// fetch_abv maps each block to the amount key of One through Six in order.
		/// </summary>
		PackTierZeroPriceZeroB = 101,
		PackTierZeroPriceZeroC = 102,
		PackTierZeroPriceZeroD = 103,
		PackTierZeroPriceZeroE = 104,
		PackTierZeroPriceZeroF = 105,
		PackTierZeroPriceZeroG = 106,
		PackTierZeroPriceZeroH = 107,
		PackTierZeroPriceZeroI = 108,
		PackTierZeroPriceOneA = 110,
		PackTierZeroPriceOneB = 111,
		PackTierZeroPriceOneC = 112,
		PackTierZeroPriceOneD = 113,
		PackTierZeroPriceOneE = 114,
		PackTierZeroPriceOneF = 115,
		PackTierZeroPriceOneG = 116,
		PackTierZeroPriceOneH = 117,
		PackTierZeroPriceOneI = 118,
		PackTierZeroPriceTwoA = 120,
		PackTierZeroPriceTwoB = 121,
		PackTierZeroPriceTwoC = 122,
		PackTierZeroPriceTwoD = 123,
		PackTierZeroPriceTwoE = 124,
		PackTierZeroPriceTwoF = 125,
		PackTierZeroPriceTwoG = 126,
		PackTierZeroPriceTwoH = 127,
		PackTierZeroPriceTwoI = 128,
		PackTierZeroPriceThreeA = 130,
		PackTierZeroPriceThreeB = 131,
		PackTierZeroPriceThreeC = 132,
		PackTierZeroPriceThreeD = 133,
		PackTierZeroPriceThreeE = 134,
		PackTierZeroPriceThreeF = 135,
		PackTierZeroPriceThreeG = 136,
		PackTierZeroPriceThreeH = 137,
		PackTierZeroPriceThreeI = 138,
		PackTierZeroPriceFourA = 140,
		PackTierZeroPriceFourB = 141,
		PackTierZeroPriceFourC = 142,
		PackTierZeroPriceFourD = 143,
		PackTierZeroPriceFourE = 144,
		PackTierZeroPriceFourF = 145,
		PackTierZeroPriceFourG = 146,
		PackTierZeroPriceFourH = 147,
		PackTierZeroPriceFourI = 148,
		PackTierZeroPriceFiveA = 150,
		PackTierZeroPriceFiveB = 151,
		PackTierZeroPriceFiveC = 152,
		PackTierZeroPriceFiveD = 153,
		PackTierZeroPriceFiveE = 154,
		PackTierZeroPriceFiveF = 155,
		PackTierZeroPriceFiveG = 156,
		PackTierZeroPriceFiveH = 157,
		PackTierZeroPriceFiveI = 158,

		/// <summary>
		/// Pack Tier One
		/// </summary>
		PackTierOneA = 200,
		PackTierOneB = 201,
		PackTierOneC = 202,
		PackTierOneD = 203,
		PackTierOneE = 204,
		PackTierOneF = 205,
		PackTierOneG = 206,
		PackTierOneH = 207,
		PackTierOneI = 208,

		/// <summary>
		/// Pack Tier Two
		/// </summary>
		PackTierTwoA = 250,
		PackTierTwoB = 251,
		PackTierTwoC = 252,
		PackTierTwoD = 253,
		PackTierTwoE = 254,
		PackTierTwoF = 255,
		PackTierTwoG = 256,
		PackTierTwoH = 257,
		PackTierTwoI = 258,

		/// <summary>
		/// Pack Tier Three
		/// </summary>
		PackTierThreeA = 300,
		PackTierThreeB = 301,
		PackTierThreeC = 302,
		PackTierThreeD = 303,
		PackTierThreeE = 304,
		PackTierThreeF = 305,
		PackTierThreeG = 306,
		PackTierThreeH = 307,
		PackTierThreeI = 308,

		/// <summary>
		/// Pack Tier Four
		/// </summary>
		PackTierFourA = 350,
		PackTierFourB = 351,
		PackTierFourC = 352,
		PackTierFourD = 353,
		PackTierFourE = 354,
		PackTierFourF = 355,
		PackTierFourG = 356,
		PackTierFourH = 357,
		PackTierFourI = 358,

		/// <summary>
		/// Pack Tier Five
		/// </summary>
		PackTierFiveA = 400,
		PackTierFiveB = 401,
		PackTierFiveC = 402,
		PackTierFiveD = 403,
		PackTierFiveE = 404,
		PackTierFiveF = 405,
		PackTierFiveG = 406,
		PackTierFiveH = 407,
		PackTierFiveI = 408,

		/// <summary>
		/// Pack Tier Six
		/// </summary>
		PackTierSixA = 450,
		PackTierSixB = 451,
		PackTierSixC = 452,
		PackTierSixD = 453,
		PackTierSixE = 454,
		PackTierSixF = 455,
		PackTierSixG = 456,
		PackTierSixH = 457,
		PackTierSixI = 458,
	}

	private const string OFFER_KEY = "CurrencyPremium";
	/// <summary>
	/// The count follows the enum automatically, so adding a member changes it without edits here.
	/// </summary>
	public static readonly int NUM_VARIANTS = Enum.GetValues(typeof(Variant)).Length - 1; // all but Invalid

	[SerializeField]
	private LineageType m_lineage_type = LineageType.Invalid;

	[SerializeField]
	private Variant m_variant = Variant.Invalid;

	public double PreviousDelta { get; private set; }

	public AdvisorBase Advisor { get; private set; }
	public bool IsAvailable { get; set; }
	public bool IsFestival { get; private set; }
	public bool IsGoldEmpire { get; private set; }
	public Variant ProductVariant { get { return m_variant; } }
	public override LineageType LineageType { get { return m_lineage_type; } }
	public override PlayerResourceType PlayerResourceType { get { return global::PlayerResourceType.CurrencyPremium; } }
	/// <summary>
	/// Invalid (-1) counts as vanilla, because IsVanilla only checks for values below 50.
	/// </summary>
	public bool IsPack { get { return (int)m_variant >= 100; } }
	public bool IsStarterPack { get { return (int)m_variant >= 50 && (int)m_variant < 100; } }
	public bool IsVanilla { get { return (int)m_variant < 50; } }
	public bool IsVanillaDiscount { get { return (int)m_variant >= 23 && (int)m_variant < 50; } }
	protected override string OfferKey { get { return OFFER_KEY; } }
	/// <summary>
	/// Plain and discount variants use OFFER_ID_TEMPLATE and every other variant the pack template;
	/// both receive the resource name and the variant name.
	/// </summary>
	protected override string OfferName { get { return string.Format(IsVanilla ? OFFER_ID_TEMPLATE : OFFER_ID_PACK_TEMPLATE, global::PlayerResourceType.CurrencyPremium.ToString(), ProductVariant.ToString()); } }
	/// <summary>
	/// Only vanilla variants have a sale name; starter packs and packs return an empty string.
	/// </summary>
	protected override string SaleName { get { return IsVanilla ? string.Format(OFFER_ID_SALE_TEMPLATE, global::PlayerResourceType.CurrencyPremium.ToString(), ProductVariant.ToString()) : string.Empty; } }

	public static Variant get_product_vairant(string product_variant_string)
	{
		if(string.IsNullOrEmpty(product_variant_string))
		{
			return Variant.Invalid;
		}
		try
		{
			// Removing the key lets a full id such as "CurrencyPremiumFour" resolve to Four.
			// Parsing ignores case, so "four" also matches.
			product_variant_string = product_variant_string.Replace(OFFER_KEY, string.Empty);
			return (Variant)(int)System.Enum.Parse(typeof(Variant), product_variant_string, true);
		}
		catch(Exception)
		{
		}
		// Null or empty input, and any name Enum.Parse rejects, end here, because the exception is
		// swallowed.
		return Variant.Invalid;
	}

	public static ProductIAPCurrencyPremium get_product(List<ProductIAPCurrencyPremium> list, PriceTier price_tier)
	{
		if(list == null || list.Count == 0)
		{
			return null;
		}
		ProductIAPCurrencyPremium p = null;
		// Tries the requested tier first, then steps up one tier at a time. For example, a list
		// holding tiers 3 and 5 asked for 4 finds nothing at 4, moves to 5 and returns that
		// product. Once the tier reaches 7 without a match the loop breaks and null is returned.
		do
		{
			p = list.Find(x => { return x.PriceTier == price_tier; });
			if((int)price_tier < 7)
			{
				++price_tier;
				continue;
			}
			break;
		}
		while(p == null);
		return p;
	}

	public override void editor_validate()
	{
		// Plain variants always lose their lineage in the editor, whatever was serialized.
		if(IsVanilla)
		{
			m_lineage_type = LineageType.Invalid;
		}
	}

	public override void setup()
	{
		base.setup();
		// Availability starts false on every setup; nothing in this class sets it back to true.
		IsAvailable = false;
		IsFestival = ProductManager.is_product_festival(m_variant);
		IsGoldEmpire = ProductManager.is_product_gold_empire(m_variant);
	}

	public override void localize_strings()
	{
		string temp = null;
		// A missing key or the literal "NULL" leaves m_display_name_localized unchanged.
		if(StringDefinitions.KEYS_DISPLAY_NAME_PRODUCT_CURRENCY_PREMIUM.TryGetValue(ProductVariant, out temp)
			&& temp != "NULL")
		{
			if(ProductManager.is_product_festival(m_variant))
			{
				// Festival variants fill the localized template with the active festival's display
				// name.
				m_display_name_localized = Localization.Format(temp, StringDefinitions.DISPLAY_NAMES_FESTIVAL[FestivalManager.ActiveFestival]);
			}
			else
			{
				m_display_name_localized = Localization.Get(temp);
			}
		}
	}

	protected override void on_purchase_successful()
	{
		// The currency is credited first, and exceptions from the base handler are swallowed. A
		// failure there therefore never blocks or reverses the credit.
		PlayerResourceManager.add_amount(global::PlayerResourceType.CurrencyPremium, get_amount(global::PlayerResourceType.CurrencyPremium, false, true), PlayerResourceSource.IAP);
		try
		{
			base.on_purchase_successful();
		}
		catch(Exception)
		{
		}
	}

	protected override void setup_gifts()
	{
		base.setup_gifts();

		// Starter packs get no Generic or Sale gift, only whatever base.setup_gifts adds.
		if(!IsStarterPack)
		{
			setup_gift(GiftWithPurchaseType.Generic);
			setup_gift(GiftWithPurchaseType.Sale);
		}

		// Takes the advisor from the first ProductShopAdvisor found in any gift. Both loops stop
		// once Advisor is set. If Advisor is already set from an earlier call, the search is
		// skipped entirely.
		for(var i = 0; i < Gifts.Count && Advisor == null; ++i)
		{
			var gift = Gifts[i];
			if(gift == null || gift.Products == null)
			{
				continue;
			}
			for(var j = 0; j < gift.Products.Count; ++j)
			{
				var product = gift.Products[j] as ProductShopAdvisor;
				if(product != null)
				{
					Advisor = product.Advisor;
					break;
				}
			}
		}
	}

	protected override ABVariableInt fetch_abv(GiftWithPurchaseType gift_with_purchase_type)
	{
		ABVariableInt abv = null;
		string species = string.Empty;

		// The key is a Variant name that indexes the A/B tables. A discount drops its "Discount"
		// prefix, so DiscountFour reads the same key as Four. Starter packs (50 to 99) match no
		// branch, so species stays empty.
		if(IsVanillaDiscount)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[m_variant].Replace("Discount", string.Empty);
		}
		else if(IsVanilla)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[m_variant];
		}
		else if((int)m_variant >= 100 && (int)m_variant < 110)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[Variant.One];
		}
		else if((int)m_variant >= 110 && (int)m_variant < 120)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[Variant.Two];
		}
		else if((int)m_variant >= 120 && (int)m_variant < 130)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[Variant.Three];
		}
		else if((int)m_variant >= 130 && (int)m_variant < 140)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[Variant.Four];
		}
		else if((int)m_variant >= 140 && (int)m_variant < 150)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[Variant.Five];
		}
		else if((int)m_variant >= 150 && (int)m_variant < 200)
		{
			// Unlike the blocks above, this range runs up to 199 rather than 159.
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[Variant.Six];
		}
		else if((int)m_variant >= 200 && (int)m_variant < 250)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[Variant.One];
		}
		else if((int)m_variant >= 250 && (int)m_variant < 300)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[Variant.Two];
		}
		else if((int)m_variant >= 300 && (int)m_variant < 350)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[Variant.Three];
		}
		else if((int)m_variant >= 350 && (int)m_variant < 400)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[Variant.Four];
		}
		else if((int)m_variant >= 400 && (int)m_variant < 450)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[Variant.Five];
		}
		else if((int)m_variant >= 450)
		{
			species = EnumCache.PRODUCT_IAP_CURRENCY_PREMIUM_VARIANT[Variant.Six];
		}

		// Only Generic and Sale read a value. Any other gift type, or a key absent from the table,
		// returns null.
		switch(gift_with_purchase_type)
		{
			case GiftWithPurchaseType.Generic:
			{
				ABVariables.SHOP_EXTRA_CURRENCY_PREMIUM.TryGetValue(species, out abv);
				break;
			}
			case GiftWithPurchaseType.Sale:
			{
				ABVariables.CURRENCY_PREMIUM_SALE_GIFT_AMOUNTS.TryGetValue(species, out abv);
				break;
			}
		}
		
		return abv;
	}
}
