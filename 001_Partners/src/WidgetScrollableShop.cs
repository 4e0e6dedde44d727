/*
 * One row of a scrollable shop list. If its WidgetData holds a single product, that product is
 * shown in the two- or three-item pack layout. If it holds several, each is placed at its own
 * index in the advisor, IAP or shop widget array. populate empties every slot first, refresh
 * redraws all widgets, and fetch_widget finds the widget showing a given product.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetScrollableShop : WidgetScrollable
{
	[SerializeField]
	private WidgetProductShopAdvisor[] m_widgets_advisor;

	[SerializeField]
	private WidgetProductIAP[] m_widgets_iap;

	[SerializeField]
	private WidgetProductShop[] m_widgets_shop;

	[SerializeField]
	private WidgetProductPack m_widget_pack_02;

	[SerializeField]
	private WidgetProductPack m_widget_pack_03;

	private WidgetData m_data;

	public override ISortable Data
	{
		get { return m_data; }
	}

	public override void populate(object data)
	{
		m_data = data as WidgetData;
		if (m_data == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}

		for (int i = 0; i < m_widgets_advisor.Length; i++)
		{
			// Every slot is given null before reassignment, so a reused row keeps no earlier
			// product.
			m_widgets_advisor[i].populate(null);
			m_widgets_iap[i].populate(null);
			m_widgets_shop[i].populate(null);
		}

		if (m_data.Products.Count == 1)
		{
			var product = m_data.Products[0];
			// A single product is expected to carry a Pack gift. NumItems 1 selects pack_02, 2
			// selects pack_03, and any other count leaves both empty.
			var num_items = product.Gifts.Find(x => x.GiftWithPurchaseType == GiftWithPurchaseType.Pack).NumItems;
			m_widget_pack_02.populate(num_items == 1 ? product : null);
			m_widget_pack_03.populate(num_items == 2 ? product : null);
		}
		else
		{
			m_widget_pack_02.populate(null);
			m_widget_pack_03.populate(null);

			for (int i = 0; i < m_data.Products.Count; i++)
			{
				var product = m_data.Products[i];
				if (product is ProductShopAdvisor)
				{
					// The product's index in the row decides its slot, so each type array needs as
					// many slots as the row has products.
					m_widgets_advisor[i].populate(product);
				}
				else if (product is ProductIAPCurrencyPremium)
				{
					m_widgets_iap[i].populate(product);
				}
				else
				{
					m_widgets_shop[i].populate(product);
				}
			}
		}
	}

	public override void refresh()
	{
		m_widget_pack_02.refresh();
		m_widget_pack_03.refresh();

		for (int i = 0; i < m_widgets_advisor.Length; i++)
		{
			m_widgets_advisor[i].refresh();
		}

		for (int i = 0; i < m_widgets_iap.Length; i++)
		{
			m_widgets_iap[i].refresh();
		}

		for (int i = 0; i < m_widgets_shop.Length; i++)
		{
			m_widgets_shop[i].refresh();
		}
	}

	/// <summary>
	/// Compared by reference in order: the two packs, then the advisor, IAP and shop slots at each
	/// index. Returns null if none matches.
	/// </summary>
	public WidgetProductBase fetch_widget(ProductBase product)
	{
		if (m_widget_pack_02.Product == product)
		{
			return m_widget_pack_02;
		}

		if (m_widget_pack_03.Product == product)
		{
			return m_widget_pack_03;
		}

		for (int i = 0; i < m_widgets_advisor.Length; i++)
		{
			if (m_widgets_advisor[i].Product == product)
			{
				return m_widgets_advisor[i];
			}

			if (m_widgets_iap[i].Product == product)
			{
				return m_widgets_iap[i];
			}

			if (m_widgets_shop[i].Product == product)
			{
				return m_widgets_shop[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Groups products into one row. Its sort weight is the lowest product weight added, and
	/// DisplayName and UniqueID are that weight as text.
	/// </summary>
	public class WidgetData : ISortable
	{
		public WidgetData()
		{
			// Starts at int.MaxValue so the first product's weight always replaces it.
			SortWeight = int.MaxValue;
		}

		public List<ProductBase> Products { get; private set; }
		public string DisplayName { get; private set; }
		public string UniqueID { get; private set; }
		public int SortWeight { get; private set; }

		public void add_product(ProductBase product)
		{
			if (Products == null)
			{
				Products = new List<ProductBase>(3);
			}

			Products.Add(product);

			for (int i = 0; i < Products.Count; i++)
			{
				// Example: adding weights 30 then 10 gives SortWeight 10 and UniqueID "10".
				SortWeight = Mathf.Min(SortWeight, product.SortWeight);
			}

			DisplayName = UniqueID = SortWeight.ToString();
		}
	}
}
