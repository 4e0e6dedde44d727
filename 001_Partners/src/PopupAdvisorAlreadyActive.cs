/*
 * Shows a popup saying an advisor is already equipped on another lineage, and offers a jump to
 * that lineage's advisor selection. show takes the advisor from its arguments, and invoke_show
 * stores it in Advisor before calling base.show. That order matters because on_show_start fills
 * the widget and labels from Advisor.
 */
using UnityEngine;

public class PopupAdvisorAlreadyActive : PopupBase
{
    [SerializeField] UILabel m_label_description;

    [SerializeField] UILabel m_label_title;

    [SerializeField] UILabel m_label_view_lineage;

    [SerializeField] WidgetScrollableAdvisor m_widget_advisor;

    public AdvisorBase Advisor { get; private set; }    

    public override void show(params object[] args)
    {
        // With no arguments nothing is shown.
        if (args.Length > 0)
        {
            invoke_show(GameHelperTycoon.get<AdvisorBase>(args), args);
        }
    }

    /// <!-- Event Handlers -->
    public void on_view_lineage_click()
    {
        dismiss();
        ScreenManager.show<ScreenAdvisorSelection>(Advisor.ActiveLineage, 0);
    }

    /// <!-- PopupBase -->
    protected override void on_show_start()
    {
        base.on_show_start();

        m_widget_advisor.populate(Advisor);
        // The localized description gets three values: the advisor's name, the lineage it is
        // equipped on and the kingdom's active lineage.
        UIHelper.set_loc(m_label_description, "DESCRIPTION_EQUIPPED_ON_LINEAGE", Advisor.DisplayName, StringDefinitions.DISPLAY_NAMES_LINEAGE[Advisor.ActiveLineage], StringDefinitions.DISPLAY_NAMES_LINEAGE[KingdomManager.ActiveLineage]);
        UIHelper.set_value(m_label_title, StringDefinitions.TITLE_EQUIPPED_ON_LINEAGE[Advisor.ActiveLineage]);
        UIHelper.set_value(m_label_view_lineage, StringDefinitions.LABEL_VIEW_ADVISORS[Advisor.ActiveLineage]);
    }

    /// <!-- Private Methods -->
    void invoke_show(AdvisorBase advisor, params object[] args)
    {
        // A null advisor or an Invalid lineage stops the popup here, so on_show_start never
        // indexes the lineage tables with Invalid.
        if (advisor == null || advisor.ActiveLineage == LineageType.Invalid)
            return;

        Advisor = advisor;
        base.show(args);
    }
}
