/*
 * Shows a toast when the first advisor gacha spin product is time based, unlocked and out of time;
 * clicking it opens the advisor gacha popup.
 */
using UnityEngine;

public class ToastAdvisorGacha : ToastBase
{
    private ProductAdvisorGachaSpin m_product;

    public override void on_click()
    {
        base.on_click();
        PopupManager.show<PopupAdvisorGacha>(UIShowSource.ToastAdvisorGacha);
    }
    public override bool is_relevant()
    {
        if (m_product == null)
        {
            // Cached on first use; while the cache is null it is fetched again on each check.
            m_product = ProductManager.ProductsAdvisorGachaSpin[0];
        }
        return m_product != null && m_product.IsTimeBased && !m_product.IsLocked && m_product.SecondsRemaining <= 0;
    }
}
