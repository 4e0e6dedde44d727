/*
 * A product pack popup that describes the pack advisor's lucky event potency for the active
 * lineage, showing the advisor's name and value. It does this only when the advisor exists and the
 * value is positive.
 */
using UnityEngine;

public class PopupAdvisorProductLuckyEvent : PopupProductPack
{
    [SerializeField] UILabel m_label_description;

    protected override void on_show_start()
    {
        base.on_show_start();
        // Cleared first, so text from an earlier showing does not stay when there is no advisor or
        // no value.
        UIHelper.set_value(m_label_description, string.Empty);

        if (Product.Advisor == null)
            return;

        double value = Product.Advisor.get_total_value(PerkType.LuckyEventPotency, KingdomManager.ActiveLineage);
        if (value <= 0)
            return;

        UIHelper.set_loc(m_label_description, "PHRASE_ADVISOR_PRODUCT_LUCKY_EVENT", Product.Advisor.DisplayName, StringDefinitions.double_to_string(value));
    }
}
