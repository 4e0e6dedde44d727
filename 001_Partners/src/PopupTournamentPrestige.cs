/// <summary>
/// Confirmation popup with tournament prestige warning texts built around the active prestige
/// currency's plural name. Showing it starts the inherited timer coroutine, and fetch_seconds
/// supplies TournamentManager.SecondsRemaining as m_seconds. A Confirmed decision opens
/// PopupPrestigeConfirmation, tagged with this popup's confirm show source.
/// </summary>
public class PopupTournamentPrestige : PopupConfirmation
{
    /* METHODS: PUBLIC - Overrides */

    public override void show(params object[] args)
    {
        string currency = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.ActiveCurrencyPrestige];
        string desc = Localization.Format("DESCRIPTION_TOURNAMENT_PRESTIGE_WARNING", currency);
        string info = Localization.Format("DESCRIPTION_TOURNAMENT_PRESTIGE_WARNING_INFO", currency);

        base.show(Localization.Get("TITLE_PRESTIGE_WARNING"), desc, info, args.get_enum<UIShowSource>(UIShowSource.Untracked));
    }

    public override void invoke_confirm_callback()
    {
        if (DescisionState != State.Confirmed) return;

		PopupManager.show<PopupPrestigeConfirmation>(UIShowSource.PopupTournamentPrestigeConfirm);
    }





    /* METHODS: PROTECTED */

    protected override void on_show_start()
    {
        base.on_show_start();
        StartCoroutine(timer_coroutine());
    }

	protected override void fetch_seconds()
    {
        m_seconds = TournamentManager.SecondsRemaining;
    }
}
