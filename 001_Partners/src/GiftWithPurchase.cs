/*
 * Describes a bonus bundle that accompanies a purchase. setup() turns the inspector-set resources,
 * shop product variants and advisor ids into ProductShop instances and a list of distinct resource
 * types, and later calls read those results. get_amount totals one resource type from the raw
 * resources plus matching currency products. fetch_player_resources turns each tracked type into a
 * positive amount for the active lineage. appraise prices the bundle in premium currency, and
 * activate grants the resources and finalizes each product. setup must run before add_amount,
 * fetch_player_resources, clear or activate, because PlayerResourceTypes is only created there.
 */
using UnityEngine;

public class GiftWithPurchase : MonoBehaviour
{
	[SerializeField]
	private GiftWithPurchaseType m_gift_with_purchase_type;

	[SerializeField]
	private System.Collections.Generic.List<PlayerResourceChangeData> m_resources =
		new System.Collections.Generic.List<PlayerResourceChangeData>();

	[SerializeField]
	private System.Collections.Generic.List<ProductShop.Variant> m_product_variants =
		new System.Collections.Generic.List<ProductShop.Variant>();

	[SerializeField]
	private System.Collections.Generic.List<string> m_advisor_ids =
		new System.Collections.Generic.List<string>();

	/// <summary>
	/// Resolved products from setup, including advisor products created as child objects. The
	/// capacity of 3 is only an initial size.
	/// </summary>
	private System.Collections.Generic.List<ProductShop> m_products = new System.Collections.Generic.List<ProductShop>(3);

	/// <summary>
	/// Distinct resource types the gift touches. It is null until setup runs, which add_amount
	/// checks for.
	/// </summary>
	public System.Collections.Generic.List<PlayerResourceType> PlayerResourceTypes { get; private set; }
	/// <summary>
	/// Count of displayed items: each product, plus each resource type not already represented by a
	/// product of the same currency kind.
	/// </summary>
	public int NumItems { get; private set; }
	public GiftWithPurchaseType GiftWithPurchaseType { get { return m_gift_with_purchase_type; } }
	public System.Collections.Generic.List<ProductShop> Products { get { return m_products; } }

	public bool IsValid
	{
		get
		{
			// Sale gifts are valid only while a premium currency sale is available. Any other type
			// except Invalid is valid. get_amount, appraise and activate give nothing while this
			// is false.
			if (m_gift_with_purchase_type == GiftWithPurchaseType.Sale)
			{
				return CurrencyPremiumSale.IsAvailable;
			}

			return m_gift_with_purchase_type != GiftWithPurchaseType.Invalid;
		}
	}

	/// <summary>
	/// Returns false as soon as a variant or advisor id cannot be resolved, leaving the lists
	/// partly filled. m_products is not emptied first, so a repeat call only appends products not
	/// already present.
	/// </summary>
	public bool setup()
	{
		PlayerResourceTypes = new System.Collections.Generic.List<PlayerResourceType>(3);
		bool has_currency_prestige = false;
		bool has_currency_soft     = false;
		bool has_income_multiplier = false;

		// Acquire product types (this is used when applying changes to each resource type by source)
		for (int i = 0; i < m_product_variants.Count; i++)
		{
			var product = ProductManager.get_product(m_product_variants[i]);
			if (product == null)
			{
				return false;
			}

			if (product is ProductShopCurrencyPrestige)
			{
				// A currency product registers that currency for every lineage in the map, not
				// just the active one; fetch_player_resources filters by lineage later.
				add_unique_player_resource_type(KingdomManager.CURRENCY_PRESTIGE);
				has_currency_prestige = true;
			}
			else if(product is ProductShopCurrencySoft)
			{
				add_unique_player_resource_type(KingdomManager.CURRENCY_SOFT);
				has_currency_soft = true;
			}
			else if (product is ProductShopIncomeMultiplier)
			{
				add_unique_player_resource_type(KingdomManager.INCOME_MULTIPLIER);
				has_income_multiplier = true;
			}

			m_products.add_unique(product);
		}

		// Acquire resources
		for (int i = 0; i < m_resources.Count; i++)
		{
			var resource_type = m_resources[i].PlayerResourceType;

			if (resource_type == PlayerResourceType.Invalid)
			{
				continue;
			}

			// The stored entry is rewritten so that later get_amount calls match the active
			// festival currency type instead of the base one.
			if (PlayerResourceManager.is_currency_festival(resource_type))
			{
				// Swap out base event resource for event resource
				resource_type = FestivalManager.ActiveCurrencyFestival;
				m_resources[i] = new PlayerResourceChangeData(resource_type, m_resources[i].Amount);
			}

			PlayerResourceTypes.add_unique(resource_type);
		}

		// Acquire advisor products
		for (int i = 0; i < m_advisor_ids.Count; i++)
		{
			var advisor = AdvisorManager.get_advisor(m_advisor_ids[i]);
			if (advisor == null)
			{
				return false;
			}

			// See if the product is already in the list
			ProductShopAdvisor advisor_product = null;
			// Reuse an advisor product already produced by a variant, so the same advisor is not
			// listed twice.
			for (int j = 0; j < m_products.Count; j++)
			{
				var product = m_products[j];
				if (product is ProductShopAdvisor && (product as ProductShopAdvisor).Advisor == advisor)
				{
					advisor_product = product as ProductShopAdvisor;
					break;
				}
			}

			// Create a new advisor product if it doesn't exist
			if (advisor_product == null)
			{
				// The new advisor product is created as a child of this object's GameObject.
				advisor_product = NGUITools.AddChild<ProductShopAdvisor>(gameObject);
				advisor_product.set_advisor(advisor);

				m_products.add_unique(advisor_product);
			}
		}

		// Example: variants give one soft currency product and one advisor id adds an advisor
		// product, so NumItems starts at 2. If the resources add premium currency, the loop below
		// adds 1 for it and skips the soft types already covered, giving 3.
		NumItems = m_products.Count;

		// Don't count currency prestige, currency soft or income multiplier already covered by a product
		for (int i = 0; i < PlayerResourceTypes.Count; i++)
		{
			var resource_type = PlayerResourceTypes[i];

			if (PlayerResourceManager.is_currency_prestige(resource_type) && has_currency_prestige)
			{
				continue;
			}

			if (PlayerResourceManager.is_currency_soft(resource_type) && has_currency_soft)
			{
				continue;
			}

			if (PlayerResourceManager.is_income_multiplier(resource_type) && has_income_multiplier)
			{
				continue;
			}

			NumItems++;
		}

		return true;
	}

	/// <summary>
	/// The products stay as child objects and the gift type is unchanged. PlayerResourceTypes must
	/// already exist, so this follows setup.
	/// </summary>
	public void clear()
	{
		PlayerResourceTypes.Clear();
		m_resources.Clear();
		m_products.Clear();
	}

	public void add_amount(PlayerResourceType player_resource_type, double amount)
	{
		// Zero amounts and calls made before setup are ignored. Repeated calls for the same type
		// append separate entries, which get_amount sums.
		if (player_resource_type == PlayerResourceType.Invalid || amount == 0 || PlayerResourceTypes == null)
		{
			return;
		}

		m_resources.Add(new PlayerResourceChangeData(player_resource_type, amount));
		PlayerResourceTypes.add_unique(player_resource_type);
	}

	public double get_amount(PlayerResourceType player_resource_type, bool include_vip = true)
	{
		if (!IsValid)
		{
			return 0;
		}

		double amount = 0;

		// Acquire amounts from the actual resources and then apply the rest from products
		foreach (var resource in m_resources)
		{
			if (resource.PlayerResourceType == player_resource_type)
			{
				amount += resource.Amount;
			}
		}

		// Gold empire amounts are scaled by the soft-amount variant factor and returned at once,
		// skipping products and VIP. Example: 3 units at a factor of 1.5 give Ceiling(4.5) = 5.
		if (player_resource_type == PlayerResourceType.CurrencyGoldEmpire)
		{
			var igcc = System.Math.Ceiling(ProductCurrencyGoldEmpire.get_variant_soft_amount() * amount);

			return igcc;
		}

		// A currency product adds its Amount only when the requested type belongs to the same
		// currency family.
		for (int i = 0; i < m_products.Count; i++)
		{
			var product = m_products[i];
			if (PlayerResourceManager.is_currency_soft(player_resource_type) && product is ProductShopCurrencySoft)
			{
				amount += (product as ProductShopCurrencySoft).Amount;
			}
			else if (PlayerResourceManager.is_currency_prestige(player_resource_type) && product is ProductShopCurrencyPrestige)
			{
				amount += (product as ProductShopCurrencyPrestige).Amount;
			}
			else if (PlayerResourceManager.is_income_multiplier(player_resource_type) && product is ProductShopIncomeMultiplier)
			{
				amount += (product as ProductShopIncomeMultiplier).Amount;
			}
		}

		if (player_resource_type == PlayerResourceType.CurrencyPremium && include_vip)
		{
			// The VIP bonus scales the summed amount. For example, 100 premium with a coefficient
			// of 0.2 becomes 120 before rounding.
			amount += VIPManager.CoefficientCurrencyPremium * amount;
		}

		// Rounded up, so any fractional amount counts as a whole unit.
		return System.Math.Ceiling(amount);
	}

	public System.Collections.Generic.List<PlayerResourceChangeData> fetch_player_resources()
	{
		var list = new System.Collections.Generic.List<PlayerResourceChangeData>(PlayerResourceTypes.Count);

		for (int i = 0; i < PlayerResourceTypes.Count; i++)
		{
			var player_resource_type = PlayerResourceTypes[i];
			var lineage_type = KingdomManager.get_lineage_type(player_resource_type);

			// Types tied to a lineage other than the active one are skipped. Types with no lineage
			// (Invalid) always pass.
			if (lineage_type != LineageType.Invalid && lineage_type != KingdomManager.ActiveLineage)
			{
				continue;
			}

			var amount = get_amount(player_resource_type);

			// Non-positive totals are dropped, so the result can be shorter than
			// PlayerResourceTypes.
			if (amount > 0)
			{
				list.Add(new PlayerResourceChangeData(player_resource_type, amount));
			}
		}

		return list;
	}

	public double appraise()
	{
		if (!IsValid)
		{
			return 0;
		}

		double price     = 0d;
		// Value is the premium currency in the gift plus premium-priced products, each multiplied
		// by the price of one premium unit. Example: 50 premium plus a product priced at 20
		// premium, at 0.01 each, gives 0.7.
		var price_per_cp = ProductManager.calculate_price_per_currency_premium();

		var list = fetch_player_resources();
		for (int i = 0; i < list.Count; i++)
		{
			var pair = list[i];

			if (pair.PlayerResourceType == PlayerResourceType.CurrencyPremium)
			{ 
				price += pair.Amount * price_per_cp;  
			}
		}

		for (int i = 0; i < m_products.Count; i++)
		{
			var product = m_products[i];

			if (product.Price.PlayerResourceType == PlayerResourceType.CurrencyPremium)
			{
				price += product.Price.Amount * price_per_cp;
			}
		}

		return price;
	}

	public void activate(ProductSource source)
	{
		if (!IsValid)
		{
			return;
		}

		// Resources are granted before products are finalized, under the source mapped by
		// ProductBase.transpose_source. Each product's finalize_purchase receives true as its
		// second argument.
		PlayerResourceManager.add_amount(fetch_player_resources(), ProductBase.transpose_source(source));

		for (int i = 0; i < m_products.Count; i++)
		{
			var product = m_products[i];
			product.finalize_purchase(source, true);
		}
	}

	/// <summary>
	/// Takes a per-lineage map for one currency and adds every type in it that is not Invalid.
	/// </summary>
	private void add_unique_player_resource_type(System.Collections.Generic.Dictionary<LineageType, PlayerResourceType> dictionary)
	{
		// Show different currency types that might exist
		foreach (var resource_type in dictionary)
		{
			if (resource_type.Value == PlayerResourceType.Invalid)
			{
				continue;
			}

			PlayerResourceTypes.add_unique(resource_type.Value);
		}
	}
}
