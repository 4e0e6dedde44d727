/*
 * Scrollable row for one prestige perk. populate binds the perk and sets the active or inactive
 * display. refresh fills the name, icon, type, requirement, cost and effect text and decides
 * whether the button is available. Clicks are forwarded to the prestige screen when it is open.
 * Data that is not a perk hides the row.
 */
using UnityEngine;

public class WidgetScrollablePerk : WidgetScrollable
{
    [SerializeField] private UIButton m_button;

    [SerializeField] private UILabel m_label_name;
    [SerializeField] private UILabel m_label_type;
    [SerializeField] private UILabel m_label_amount;
    [SerializeField] private UILabel m_label_cost;
    [SerializeField] private UILabel m_label_requirement;

    [SerializeField] private GameObject m_display_active;
    [SerializeField] private GameObject m_display_inactive;

    [SerializeField] private UISprite[] m_sprite_icon;

    private PerkPrestige m_perk;

    public override ISortable Data
    {
        get { return m_perk; }
    }

    public void on_click()
    {
        // Does nothing when the prestige screen is not open.
        ScreenPrestige screen = ScreenManager.get<ScreenPrestige>();
        if (screen != null)
            screen.on_perk_click(m_perk);
    }

    public override void populate(object data)
    {
        m_perk = data as PerkPrestige;
        if (m_perk == null)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        NGUITools.SetActive(gameObject, true);

        // The active state is set only in populate, so calling refresh alone does not switch these
        // displays.
        NGUITools.SetActive(m_display_active, m_perk.IsActive);
        NGUITools.SetActive(m_display_inactive, !m_perk.IsActive);

        refresh();
    }

    public override void refresh()
    {
        if (m_perk == null)
            return;

        UIHelper.set_value(m_label_name, m_perk.DisplayName);
        UIHelper.set_sprite(m_sprite_icon, m_perk.SpriteName);

        PlayerResourceChangeData data = m_perk.get_requirement();

        // Available only for an inactive perk whose requirement amount is zero or already held by
        // the player.
        m_button.IsAvailable = !m_perk.IsActive && (data.Amount == 0 || PlayerResourceManager.has_amount(data));

        UIHelper.set_value(m_label_type, string.Empty);

        // The type text fills the perk's key with one subject, tested in this order: lucky events,
        // then the player resource for potency perks, then the franchise category, then a single
        // franchise, and otherwise the kingdom.
        string localization = StringDefinitions.KEYS_DISPLAY_NAME_PERK[m_perk.PerkType];
        if (m_perk.PerkType == PerkType.LuckyEventPotency)
            UIHelper.set_loc(m_label_type, localization, Localization.Get(ABVariables.LUCKY_EVENTS_LOCALIZATION_KEY.Value));
        else if (m_perk.PerkType == PerkType.CurrencyPrestigePotency || m_perk.PerkType == PerkType.PrestigePotency)
            UIHelper.set_loc(m_label_type, localization, StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[m_perk.PlayerResourceType]);
        else if (m_perk.FranchiseCategory != FranchiseCategory.Invalid)
            UIHelper.set_loc(m_label_type, localization, StringDefinitions.DISPLAY_NAMES_FRANCHISE_CATEGORY[m_perk.FranchiseCategory]);
        else if (m_perk.FranchiseType != FranchiseType.Invalid)
            UIHelper.set_loc(m_label_type, localization, StringDefinitions.DISPLAY_NAMES_FRANCHISE[m_perk.FranchiseType]);
        else
            UIHelper.set_loc(m_label_type, localization, StringDefinitions.DISPLAY_NAMES_KINGDOM[m_perk.KingdomType]);

        UIHelper.set_value(m_label_requirement, data.Amount);
        UIHelper.set_value(m_label_cost, m_perk.get_cost().Amount);

        // Effect text is chosen in order: a reduction reads as a percentage cheaper, an additive
        // perk as a plain percentage, and anything else as a multiplier label prefixed with a
        // plus.
        if (m_perk.IsReduction)
            UIHelper.set_loc(m_label_amount, "LABEL_CHEAPER", StringDefinitions.build_percent(m_perk.Value));
        else if (m_perk.IsAddative)
            UIHelper.set_percent(m_label_amount, m_perk.Value);
        else
            UIHelper.set_value(m_label_amount, "+ " + Localization.Format("LABEL_MULTIPLIER", StringDefinitions.double_to_string(m_perk.Value)));
    }
}
