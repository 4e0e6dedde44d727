/*
 * Shop widget for products that sell an amount of a player resource for a price. refresh shows the
 * price currency icon, the amount, and whether the player can afford it. A purchase click checks
 * for overflow and funds before buying.
 */
using I2.Loc;
using UnityEngine;

public class WidgetProductPlayerResource : WidgetProductBase
{
	[SerializeField]
	protected GameObject[] m_icons_price_soft;

	[SerializeField]
	protected GameObject m_icon_price_premium;

	public ProductStandardPlayerResource Product
	{
		get { return Data as ProductStandardPlayerResource; }
	}

	public override bool is_product_valid(ProductBase product)
	{
		return product is ProductStandardPlayerResource;
	}

	public override void refresh()
	{
		base.refresh();

		if (Product == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		var price_type = Product.Price.PlayerResourceType;

		for (int i = 0; i < m_icons_price_soft.Length; i++)
		{
			if (m_icons_price_soft[i] != null)
			{
				// The icon index is cast to a LineageType, so the array order follows the lineage
				// enum. Each icon shows when the price is that lineage's soft currency.
				m_icons_price_soft[i].SetActive(price_type == KingdomManager.CURRENCY_SOFT[(LineageType)i]);
			}
		}

		if (m_icon_price_premium != null)
		{
			m_icon_price_premium.SetActive(price_type == PlayerResourceType.CurrencyPremium);
		}

		// Premium-priced items stay clickable even without funds, which lets the click open the
		// not-enough-currency popup. Other prices need the full amount.
		m_button_purchase.IsAvailable = price_type == PlayerResourceType.CurrencyPremium || PlayerResourceManager.has_amount(Product.Price);
		UIHelper.set_value(m_label_amount, Product.Amount.Amount, 2, true);

		set_price_text();
	}

	public override void on_purchase_click()
	{
		// Check player has "space" for this increase in currency
		if (PlayerResourceManager.get_amount(Product.Amount.PlayerResourceType) > int.MaxValue - Product.Amount.Amount)
		{
			var desc = Localization.Format("DESCRIPTION_PLAYER_RESOURCE_OVERFLOW", StringDefinitions.DESCRIPTIONS_PLAYER_RESOURCE[Product.Amount.PlayerResourceType]);

			PopupManager.show<PopupGenericMessage>(Localization.Get("TITLE_ERROR"), desc);

			return;
		}

		// Ensure player has enouogh currency premium to buy this product
		if(!PlayerResourceManager.has_amount(Product.Price))
		{
			// Show Not Enough Currency Premium popup
			PopupManager.show<PopupNotEnoughCurrency>(Product.Price, ProductShowSource);
			// Registers purchase as the popup's callback, right after showing it.
			PopupNotEnoughCurrency.Callback = purchase;
		}
		else if (Product.Price.PlayerResourceType == PlayerResourceType.CurrencyPremium &&
		         Product.Price.Amount >= ABVariables.SHOP_CONFIRM_THRESHOLD.Value)
		{
			confirm_purchase(Product.Price);
		}
		else
		{
			purchase();
		}
	}

	protected override void set_price_text()
	{
		if(Product == null)
		{
			return;
		}

		UIHelper.set_value(m_label_price, Product.Price.Amount, 2, true);
	}
}
