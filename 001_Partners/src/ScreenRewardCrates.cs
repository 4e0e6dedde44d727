/*
 * Pairs product widgets with ProductManager's reward crates by index and shows the crate keys
 * held. Depending on the social login, it shows either a connect prompt or a request button.
 * Widgets are gathered once in Awake, and each refresh repopulates them. While the screen is
 * shown, a login completion listener refreshes it, which swaps the connect prompt for the request
 * button.
 */
using UnityEngine;

/// <summary>
/// Reward crates bought with crate keys: one product widget per crate, the keys held, and the ways
/// to get more keys (the shop, or friends once connected).
/// </summary>
public class ScreenRewardCrates : ScreenBase
{
	#region Fields

	[SerializeField] private Transform m_widget_product_parent;
	[SerializeField] private GameObject m_display_product;
	[SerializeField] private GameObject m_display_facebook_connect;
	[SerializeField] private GameObject m_display_facebook_request;
	[SerializeField] private WidgetPlayerResource m_widget_crate_key;

	/// <summary>
	/// Starts empty, so a refresh before Awake loops zero times.
	/// </summary>
	private WidgetProductRewardCrate[] m_widgets_product = new WidgetProductRewardCrate[0];

	#endregion

	#region Properties

	public Transform DisplayProductTransform { get { return m_display_product != null ? m_display_product.transform : transform; } }
	public Transform DisplayFacebookConnectTransform { get { return m_display_facebook_connect != null ? m_display_facebook_connect.transform : transform; } }

	#endregion

	#region Button Events

	public void on_add_keys_click()
	{
		// Forwards to the overload that takes a show source, naming this screen's crate key
		// button.
		on_add_keys_click(UIShowSource.ScreenRewardCratesButtonCrateKey);
	}

	public void on_facebook_request_click()
	{
		// Asks friends for crate keys.
		show_facebook_request(PlayerResourceType.CrateKey);
	}

	#endregion

	#region ScreenBase

	public override void refresh()
	{
		base.refresh();

		ProductRewardCrate[] products = ProductManager.ProductsRewardCrate;
		for (int i = 0; i < m_widgets_product.Length; ++i)
		{
			// Widgets beyond the product count get null, and products beyond the widget count are
			// not shown, e.g. 3 widgets and 2 products leave the third widget populated with null.
			m_widgets_product[i].populate(products != null && i < products.Length ? products[i] : null);
		}

		bool is_logged_in = GCFacebookManager.Instance.IsLoggedIn;
		// Exactly one of the two social displays is active at a time.
		NGUITools.SetActive(m_display_facebook_connect, !is_logged_in);
		NGUITools.SetActive(m_display_facebook_request, is_logged_in);
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		if (m_widget_crate_key != null)
		{
			m_widget_crate_key.change_player_resource_type(PlayerResourceType.CrateKey);
		}

		// Populates the widgets on every show, so they reflect the current products and login.
		refresh();
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		GCFacebookManager.on_login_complete_event += on_login_complete_listener;
	}

	protected override void remove_listeners()
	{
		base.remove_listeners();

		GCFacebookManager.on_login_complete_event -= on_login_complete_listener;
	}

	protected override void Awake()
	{
		base.Awake();

		// Widgets come from the direct children of the product parent, or of this screen when it
		// is unassigned, in sorted order.
		m_widgets_product = GameHelper.get_sorted_components_in_direct_children<WidgetProductRewardCrate>(m_widget_product_parent != null ? m_widget_product_parent : transform);
	}

	#endregion

	#region Private Methods

	private void on_login_complete_listener()
	{
		// Ignored while hidden; on_show_start refreshes anyway.
		if (IsShowing) { refresh(); }
	}

	#endregion
}
