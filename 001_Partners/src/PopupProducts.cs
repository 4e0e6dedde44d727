/*
 * Base popup that fills its product widgets with products supplied by a subclass. The widgets are
 * the direct children of a parent transform, in sorted order, and they are refilled when the popup
 * starts showing and again when its timer completes.
 */
using UnityEngine;

public abstract class PopupProducts : PopupBase
{
	[SerializeField]
	private Transform m_widget_product_parent;

	protected ProductBase[] m_products;
	private WidgetProductBase[] m_widgets_product;

	/// <summary>
	/// Subclasses must fill m_products here, because refresh_widgets_product reads it right after.
	/// </summary>
	protected abstract void fetch_products();

	protected virtual void fetch_widgets_product()
	{
		m_widgets_product = GameHelper.get_sorted_components_in_direct_children<WidgetProductBase>(m_widget_product_parent);
	}

	protected virtual void refresh_widgets_product()
	{
		fetch_widgets_product();
		fetch_products();

		int product_index = 0;

		// Products are assigned in order. A widget that rejects the next product is hidden, and
		// the product waits for the following widget; widgets left over are hidden. Example: with
		// products A and B and widgets 1 to 3, if widget 1 rejects A, then widget 2 shows A and
		// widget 3 shows B.
		for (int i = 0; i < m_widgets_product.Length; i++)
		{
			if (m_products.is_index_valid(product_index) && m_widgets_product[i].is_product_valid(m_products[product_index]))
			{
				m_widgets_product[i].populate(m_products[product_index++]);
			}
			else
			{
				NGUITools.SetActive(m_widgets_product[i], false);
			}
		}
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		refresh_widgets_product();
	}

	protected override void on_timer_complete()
	{
		base.on_timer_complete();
		refresh_widgets_product();
	}

	/// <summary>
	/// Matches by reference against each widget's data. Returns null for a null product or when no
	/// widget shows it.
	/// </summary>
	protected WidgetProductBase fetch_widget(ProductBase product)
	{
		if(product == null)
		{
			return null;
		}

		for(int i = 0; i < m_widgets_product.Length; i++)
		{
			var data = m_widgets_product[i].Data as ProductBase;
			if(data != product)
			{
				continue;
			}

			return m_widgets_product[i];
		}

		return null;
	}
}
