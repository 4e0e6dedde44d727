using UnityEngine;

/// <summary>
/// Base for a widget selling one product: it shows the product's name and price and buys it from
/// its product source. Subclasses say which products they take and what a purchase click does.
/// </summary>
public abstract class WidgetProductBase : WidgetScrollable
{
	#region Fields

	[SerializeField] protected ProductSource m_product_source = ProductSource.Shop;
	[SerializeField] protected UIButton m_button_purchase;
	[SerializeField] protected UILabel m_label_name;
	[SerializeField] protected UILabel m_label_price;
	[SerializeField] protected UILabel m_label_amount;
	[SerializeField] protected GameObject m_display_sale;
	[SerializeField] protected Transform m_transform_widget_attach;
	[SerializeField] protected WidgetLineageDisplay m_widget_lineage_display;

	// The screen or popup holding this widget.
	protected UIBase m_parent_ui;

	private ProductBase m_product;

	#endregion

	#region Properties

	public override ISortable Data { get { return m_product; } }

	public virtual UIShowSource ProductShowSource { get { return UIShowSource.Untracked; } }

	// Where flyoffs for this product start.
	public Transform TransformWidgetAttach { get { return m_transform_widget_attach != null ? m_transform_widget_attach : transform; } }

	#endregion

	#region Abstract

	public abstract bool is_product_valid(ProductBase product);

	public abstract void on_purchase_click();

	#endregion

	#region Public Methods

	// A product this widget does not take is treated as none, which hides the widget.
	public override void populate(object data)
	{
		// A widget instantiated before it was parented finds its screen or popup here.
		if (m_parent_ui == null)
		{
			m_parent_ui = NGUITools.FindInParents<UIBase>(transform);
		}

		m_product = data as ProductBase;
		if (m_product != null && !is_product_valid(m_product))
		{
			m_product = null;
		}

		NGUITools.SetActive(gameObject, m_product != null);
		if (m_product != null)
		{
			refresh();
		}
	}

	public override void refresh()
	{
		if (m_product == null) { return; }

		UIHelper.set_value(m_label_name, m_product.DisplayName);

		// A product of no particular lineage shows the active one's look.
		if (m_widget_lineage_display != null)
		{
			m_widget_lineage_display.show(m_product.LineageType != LineageType.Invalid ? m_product.LineageType : KingdomManager.ActiveLineage);
		}

		set_price_text();
	}

	#endregion

	#region Protected Methods

	protected virtual void set_price_text() {}

	protected virtual void purchase()
	{
		if (m_product == null) { return; }

		m_product.finalize_purchase(m_product_source);
		refresh();
	}

	protected virtual void confirm_purchase(PlayerResourceChangeData price)
	{
		string description = Localization.Format("DESCRIPTION_CONFIRM_PURCHASE", m_product.DisplayName, StringDefinitions.build_string(price, 0, 2, true));

		if (price.PlayerResourceType == PlayerResourceType.CurrencyPremium)
		{
			PopupManager.show<PopupConfirmationPremium>(Localization.Get("TITLE_PURCHASE"), description, ProductShowSource);
			PopupConfirmationPremium.OnConfirm = purchase;
		}
		else
		{
			PopupManager.show<PopupConfirmation>(Localization.Get("TITLE_PURCHASE"), description, ProductShowSource);
			PopupConfirmation.OnConfirm = purchase;
		}
	}

	protected virtual void Awake()
	{
		m_parent_ui = NGUITools.FindInParents<UIBase>(transform);
	}

	#endregion
}
