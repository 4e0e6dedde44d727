/*
 * Advertises the active product coupon with BOGO or discount art and its countdown, and opens the
 * shop on click. A saved dismissal time limits how often it returns. It is relevant regardless of
 * that time while its own countdown runs or when the coupon has a minute or less left. Starting a
 * new coupon pushes the dismissal time into the future.
 */
using System.Collections;
using UnityEngine;

public class ToastProductCoupon : ToastBase
{
    private const string SAVE_KEY_TIME_DISMISSED = "ToastProductCoupon::TimeDismissed";

    [SerializeField] GameObject m_display_coupon_bogo;
    [SerializeField] GameObject m_display_coupon_discount;
    [SerializeField] UILabel m_label_timer;

    private double TimeDismissed
    {
        get { return SaveSystem.get_double(SAVE_KEY_TIME_DISMISSED); }
        set { SaveSystem.set_double(SAVE_KEY_TIME_DISMISSED, value); }
    }

    public override void on_click()
    {
        base.on_click();
        TimeDismissed = Main.CurrentTime;
        ScreenManager.show<ScreenShop>(ProductIAPCurrencyPremium.Variant.One, UIShowSource.ToastProductCoupon);
    }
    public override bool is_relevant()
    {
        if(!ProductCoupon.IsAvailable)
        {
            return false;
        }
        if(m_remaining_wait > 0f)
        {
            return true;
        }
        if(ProductCoupon.SecondsRemaining <= 60d)
        {
            return true;
        }
        return Main.CurrentTime - TimeDismissed >= ABVariables.COUPON_TOAST_TIME_OFF.Value;
    }
    public override void add_listeners()
    {
        base.add_listeners();
        ProductCoupon.on_product_coupon_start_event += on_product_coupon_start_listener;
    }
    public override void show()
    {
        base.show();
        // The display matching the coupon type is turned on; any other type hides both.
        NGUITools.SetActive(m_display_coupon_bogo, ProductCoupon.CouponType == CouponType.BOGO);
        NGUITools.SetActive(m_display_coupon_discount, ProductCoupon.CouponType == CouponType.Discount);
        UIHelper.set_timer(m_label_timer, ProductCoupon.SecondsRemaining);
    }
    protected override int fetch_priority()
    {
        return ABVariables.TOAST_PRIORITY_PRODUCT_COUPON.Value;
    }
    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        // In the last minute the toast stays until the coupon ends; for example, 25 seconds left
        // means a 25 second wait. Otherwise it uses the configured on time.
        m_remaining_wait = ProductCoupon.SecondsRemaining <= 60d? (float)ProductCoupon.SecondsRemaining : ABVariables.COUPON_TOAST_TIME_ON.Value;
        StartCoroutine(waiting_coroutine());
    }
    protected override IEnumerator on_wait()
    {
        // Refreshed here so the label keeps up with the coupon's time while the toast is shown.
        UIHelper.set_timer(m_label_timer, ProductCoupon.SecondsRemaining);
        if(m_remaining_wait <= 0f)
        {
            TimeDismissed = Main.CurrentTime;
        }
        yield break;
    }

    private void on_product_coupon_start_listener()
    {
        // Dismissal is set to now plus the off time, so the toast stays hidden for twice the off
        // time. For example, an off time of 600 at a start time of 1000 stores 1600, and the toast
        // is relevant from 2200 unless a minute or less remains.
        TimeDismissed = Main.CurrentTime + ABVariables.COUPON_TOAST_TIME_OFF.Value;
    }
}
