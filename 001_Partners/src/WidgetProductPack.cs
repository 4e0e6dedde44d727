/*
 * Shows an IAP product whose gifts include a Pack gift. It picks starter-pack or default art and
 * shows a countdown. It fills one widget per gifted shop or advisor product and one per remaining
 * gifted resource, then the info footer. The resource list kept by refresh is what
 * show_gift_flyoffs animates, so flyoffs need a prior refresh that found a product.
 */
using I2.Loc;
using UnityEngine;

public class WidgetProductPack : WidgetProductIAP
{
	[SerializeField]
	private UILabel m_label_price_bubble;

	[SerializeField]
	private UILabel m_label_timer;

	[SerializeField]
	private GameObject m_display_default;

	[SerializeField]
	private GameObject m_display_starter_pack;

	[SerializeField]
	private GameObject m_speech_bubble;

	[SerializeField]
	private UIGrid m_grid;

	[SerializeField]
	private WidgetProductInfo m_widget_product_info;

	[SerializeField]
	private WidgetPlayerResourceChangeData[] m_widget_player_resource_change_data;

	[SerializeField]
	private WidgetProductShop[] m_widget_product_shop;

	[SerializeField]
	private WidgetProductShopAdvisor[] m_widget_product_advisor;

	/// <summary>
	/// Gift resources left after removing the types covered by gifted shop products. It is null
	/// when the last refresh found no product.
	/// </summary>
	private System.Collections.Generic.List<PlayerResourceChangeData> m_gift_player_resources;

	public override void refresh()
	{
		base.refresh();
		m_gift_player_resources = null;

		if (Product == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		// Only the first Pack gift is shown. Products without one hide the widget.
		var pack_of_gifts = Product.Gifts.Find(x => x.GiftWithPurchaseType == GiftWithPurchaseType.Pack);

		if (pack_of_gifts == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		var product_iap_currency_premium = Product as ProductIAPCurrencyPremium;
		var is_starter_pack              = product_iap_currency_premium != null && product_iap_currency_premium.IsStarterPack;

		NGUITools.SetActive(m_display_starter_pack, is_starter_pack);
		// Default art shows whenever the starter-pack art is missing or was just turned off.
		NGUITools.SetActive(m_display_default     , m_display_starter_pack == null || !m_display_starter_pack.activeSelf);
		NGUITools.SetActive(m_widget_player_resource_change_data, false);
		NGUITools.SetActive(m_widget_product_shop               , false);
		NGUITools.SetActive(m_widget_product_advisor            , false);
		NGUITools.SetActive(gameObject, true);

		// TIMER
		UIHelper.set_timer(m_label_timer, is_starter_pack ? StarterPack.SecondsRemaining : ProductManager.SecondsRemainingPacks);

		// GIFT ITEMS
		int num_advisors = 0;
		int num_shop_items = 0;

		m_gift_player_resources = pack_of_gifts.fetch_player_resources();

		for (int i = 0; i < pack_of_gifts.Products.Count; i++)
		{
			var product_shop = pack_of_gifts.Products[i];

			if (product_shop is ProductShopAdvisor)
			{
				// Separate counters fill the advisor and shop widget arrays from index 0, in gift
				// order.
				m_widget_product_advisor[num_advisors++].populate(product_shop as ProductShopAdvisor);
			}
			else
			{
				m_widget_product_shop[num_shop_items++].populate(product_shop);

				// The resource of a gifted shop product is removed from the list, so it is not
				// shown a second time as a plain resource.
				m_gift_player_resources.RemoveAll(x => x.PlayerResourceType == product_shop.PlayerResourceType);
			}
		}

		// PACK BUTTONS
		var count = m_gift_player_resources.Count < m_widget_player_resource_change_data.Length
			? m_gift_player_resources.Count
			: m_widget_player_resource_change_data.Length;

		for (int i = 0; i < count; i++)
		{
			m_widget_player_resource_change_data[i].populate(m_gift_player_resources[i], false);
		}

		// INFO FOOTER
		if (m_widget_product_info != null)
		{
			m_widget_product_info.dismiss();
			m_widget_product_info.populate(Product);
		}

		if (m_grid != null)
		{
			m_grid.Reposition();
		}

		if (m_widget_lineage_display != null && Product.LineageType == LineageType.Invalid)
		{
			m_widget_lineage_display.hide();
		}
	}

	public float show_gift_flyoffs(float delay = 0f, float delay_step = 0.25f)
	{
		if (Product == null || m_gift_player_resources == null)
		{
			return 0f;
		}

		float t = 0f;

		// Flyoffs are staggered: delay grows by delay_step only after a widget returns a positive
		// time, and the result is the longest time returned. Example: widgets returning 1, 0 and
		// 1.2 from a delay of 0 are started at 0, 0.25 and 0.25, and 1.2 is returned.
		for (int i = 0; i < m_gift_player_resources.Count && i < m_widget_player_resource_change_data.Length; i++)
		{
			float t1 = m_widget_player_resource_change_data[i].show_flyoffs(delay);
			if (t1 > 0f)
			{
				delay += delay_step;
			}

			t = Mathf.Max(t1, t);
		}

		return t;
	}

	protected override void set_price_text()
	{
		base.set_price_text();

		// The speech bubble repeats the price text and is shown only when the appraisal label has
		// text.
		UIHelper.set_value(m_label_price_bubble, m_label_price != null ? m_label_price.text : string.Empty);

		if (m_label_appraisal != null)
		{
			NGUITools.SetActive(m_speech_bubble, !string.IsNullOrEmpty(m_label_appraisal.text));
		}
		else
		{
			NGUITools.SetActive(m_speech_bubble, false);
		}
	}
}
