/*
 * Shop widget for a product that sells an advisor. After the base refresh, it refreshes the
 * advisor product, hides itself if there is no advisor, fills the advisor widget, and makes the
 * purchase unavailable once the advisor is at max level. Buying also opens the reveal popup for
 * that advisor.
 */
using UnityEngine;

public class WidgetProductShopAdvisor : WidgetProductShop
{
    [SerializeField]
    protected WidgetScrollableAdvisor m_widget_advisor;

    public WidgetProductShopAdvisor()
        : base()
    {
    }

    public void on_info_click()
    {
        // is_product_valid accepts only ProductShopAdvisor, so this cast targets the advisor
        // product.
        AdvisorBase advisor = (Product as ProductShopAdvisor).Advisor;
        PopupManager.show<PopupAdvisorInfo>(advisor);
    }

    public override bool is_product_valid(ProductBase product)
    {
        return product is ProductShopAdvisor;
    }

    public override void refresh()
    {
        base.refresh();
        refresh_advisor();
    }

    protected override void purchase()
    {
        base.purchase();
        PopupManager.show<PopupAdvisorReveal>((Product as ProductShopAdvisor).Advisor);
    }

    private void refresh_advisor()
    {
        ProductShopAdvisor product_advisor = Product as ProductShopAdvisor;
        if (product_advisor == null)
        {
            return;
        }
        // Called before Advisor is read, so the checks below use the product's refreshed state.
        product_advisor.refresh();

        if (product_advisor.Advisor == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }
        if (m_widget_advisor != null)
        {
            m_widget_advisor.populate(product_advisor.Advisor);
        }
        if (m_button_purchase != null)
        {
            // This overrides the availability set by the base refresh.
            bool max_level = product_advisor.Advisor.IsMaxLevel;
            m_button_purchase.IsAvailable = !max_level;
            NGUITools.SetActive(m_display_maxed, max_level);
        }
    }
}
