/*
 * Describes a product that comes with a gift pack. The premium amount is listed first. Advisor
 * items fill advisor widgets in order, other items add their names to the text, and pack resources
 * that no item has named are listed last.
 */
using System;
using System.Text;
using UnityEngine;

public class WidgetProductInfo : WidgetFeatureInfo
{
	[SerializeField] private WidgetAdvisorInfo[] m_display_advisor = null;
	[SerializeField] private UILabel m_label_product_info = null;

	public void populate(ProductIAP product)
	{
		var gift_pack = product.Gifts.Find(x => x.GiftWithPurchaseType == GiftWithPurchaseType.Pack);
		// Without a pack gift nothing changes, so whatever was shown before stays.
		if (gift_pack == null)
		{
			return;
		}

		NGUITools.SetActive(m_display_advisor, false);
		var builder = new StringBuilder();
		builder.AppendLine(StringDefinitions.build_string(
			PlayerResourceType.CurrencyPremium, product.get_amount(PlayerResourceType.CurrencyPremium), 0, 2, true));

		var advisor_index = 0;
		var resources = gift_pack.fetch_player_resources();
		for (int i = 0; i < gift_pack.Products.Count; i++)
		{
			var product_shop = gift_pack.Products[i];
			if (product_shop is ProductShopAdvisor)
			{
				NGUITools.SetActive(m_display_advisor[advisor_index], true);
				m_display_advisor[advisor_index++].populate((product_shop as ProductShopAdvisor).Advisor);
				continue;
			}

			builder.AppendLine(product_shop.DisplayName);
			// Removing resources of the named item's type keeps them from being listed twice.
			resources.RemoveAll(x => x.PlayerResourceType == product_shop.PlayerResourceType);
		}

		for (int i = 0; i < resources.Count; i++) { builder.AppendLine(StringDefinitions.build_string(resources[i], 0, 2, true)); }

		// Trim drops the trailing line break that the last AppendLine leaves.
		UIHelper.set_value(m_label_product_info, builder.ToString().Trim());
	}
}
