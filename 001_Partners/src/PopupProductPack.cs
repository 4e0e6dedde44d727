/*
 * Popup that shows the pack gift of a premium-currency IAP product in one of two widgets. show
 * takes the product from its arguments and stores it before the base show runs, so on_show_start
 * can read it. A missing product or a missing Pack gift dismisses the popup. IsDeclined records
 * whether the player closed it through the dismiss button.
 */
using UnityEngine;

using WidgetPack = WidgetProductPack;

public class PopupProductPack : PopupBase
{
    [SerializeField] private WidgetPack m_widget_pack_02;
    [SerializeField] private WidgetPack m_widget_pack_03;

    #region Properties
    public ProductIAPCurrencyPremium Product { get; private set; }

    public bool IsDeclined { get; private set; }
    #endregion
    #region Methods
    public override void show(params object[] args)
    {
        // With no arguments, nothing is shown.
        if (args.Length > 0)
        {
            invoke_show(GameHelperTycoon.get<ProductIAPCurrencyPremium>(args), args);
        }
    }

    public void on_dismiss_click()
    {
        IsDeclined = true;

        dismiss();
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        IsDeclined = false;

        if (Product == null)
        {
            dismiss();
            return;
        }

        NGUITools.SetActive(m_widget_pack_02, false);
        NGUITools.SetActive(m_widget_pack_03, false);

        GiftWithPurchase gift_00 = Product.Gifts.Find((GiftWithPurchase x) =>
        {
            return x.GiftWithPurchaseType == GiftWithPurchaseType.Pack;
        });

        if (gift_00 == null)
        {
            dismiss();
            return;
        }

        int num_items = gift_00.NumItems;

        // A gift with one item fills widget 02 and a gift with two items fills widget 03; any
        // other count populates both widgets with null.
        if (m_widget_pack_02 != null)
        {
            m_widget_pack_02.populate(num_items == 1 ? Product : null);
        }

        if (m_widget_pack_03 != null)
        {
            m_widget_pack_03.populate(num_items == 2 ? Product : null);
        }
    }

    private void invoke_show(ProductIAPCurrencyPremium product, params object[] args)
    {
        Product = product;

        base.show(args);
    }
    #endregion
}
