/*
 * A popup that lists the CurrencyGoldEmpire products plus one pack from price tier Zero.
 * fetch_products loads both, on_show_start fills the pack widget, and each refresh updates the
 * pack data before its widget. On a gold-empire purchase while showing, a coroutine blocks input,
 * plays resource flyoffs from the bought product's widget, then restores input and refreshes after
 * the returned delay.
 */
using System.Collections;
using UnityEngine;

public class PopupCurrencyGoldEmpireOffer : PopupProducts {
  [SerializeField] private WidgetPlayerResource  m_widget_currency_gold_empire;
  [SerializeField] private WidgetProductIAP      m_widget_product_pack;

  ProductIAPCurrencyPremium m_product_pack;

  public WidgetPlayerResource WidgetCurrencyGoldEmpire { get { return m_widget_currency_gold_empire; } }

  #region PopupProducts inherited
  protected override void add_listeners() {
    base.add_listeners();

    // A static event raised for purchases made anywhere, hence the IsShowing check in the
    // listener.
    ProductBase.on_purchased_event += on_purchased_listener;
  }

  protected override void on_show_start() {
    base.on_show_start();

    m_widget_product_pack.populate(m_product_pack);
  }

  protected override void fetch_products() {
    m_products     = ProductManager.get_products(PlayerResourceType.CurrencyGoldEmpire);
    PriceTier tier = ProductManager.get_price_tier(ProductTier.Zero);
    m_product_pack = ProductManager.get_product_gold_empire(tier);
  }

  protected override void refresh_widgets_product() {
    base.refresh_widgets_product();

    m_product_pack.refresh();
    m_widget_product_pack.refresh();
  }
  #endregion

  void on_purchased_listener(ProductBase product, ProductSource source) {
    if (!IsShowing) {
      return;
    }

    StartCoroutine(on_purchased_coroutine(product));
  }

  IEnumerator on_purchased_coroutine(ProductBase product) {
    if (!(product is ProductCurrencyGoldEmpire)) {      yield break;    }

    ProductCurrencyGoldEmpire product_currency_gold_empire = product as ProductCurrencyGoldEmpire;
    WidgetProductBase widget_product = fetch_widget(product_currency_gold_empire);
    // When no widget shows the product, nothing animates and input is never disabled.
    if (widget_product == null) {      yield break;    }

    m_widget_currency_gold_empire.pause(-1f);
    disable_input(this);
    float delay = FlyoffManager.show_popup_resource_flyoffs(this, product_currency_gold_empire.Amount, 1f, widget_product.TransformWidgetAttach);
    // Input stays disabled for the full flyoff duration; enable_input must pair with the earlier
    // disable_input.
    yield return new WaitForSeconds(delay);

    enable_input(this);
    refresh_widgets_product();
  }
}
