/// <summary>
/// Confirmation popup with prestige warning texts built around the active prestige currency's
/// plural name. The show source comes from args and defaults to Untracked. Only a Confirmed
/// decision opens PopupPrestigeConfirmation.
/// </summary>
public class PopupPrestigeWarning : PopupConfirmation
{
    /* METHODS: PUBLIC - Overrides */

    public override void show(params object[] args)
    {
        string currency = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.ActiveCurrencyPrestige];
        string desc = Localization.Format("DESCRIPTION_PRESTIGE_WARNING", currency);
        string info = Localization.Format("DESCRIPTION_PRESTIGE_WARNING_INFO", currency);

        base.show(Localization.Get("TITLE_PRESTIGE_WARNING"), desc, info, args.get_enum<UIShowSource>(UIShowSource.Untracked));
    }

    public override void invoke_confirm_callback()
    {
        if (DescisionState != State.Confirmed) return;

		PopupManager.show<PopupPrestigeConfirmation>();
    }
}
