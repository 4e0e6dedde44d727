/// <summary>
/// Lists advisors unlocked through tournaments, sorted by rarity, with a countdown from
/// TournamentManager. on_show_start fills the list and then starts the timer that reads
/// fetch_seconds.
/// </summary>
public class PopupAdvisorTournament : PopupScrollable
{
    protected override void on_show_start()
    {
        base.on_show_start();
        refresh_scrollable_base(false);
        StartCoroutine(timer_coroutine());
    }

    /// <!-- PopupScrollable -->
    protected override ISortable[] fetch_data()
    {
        // An empty array is returned while the popup is hidden.
        if (!IsShowing)
            return new ISortable[0];

        // get tournament advisors
        System.Collections.Generic.List<AdvisorBase> list = AdvisorManager.Advisors.FindAll(x => x.UnlockType == AdvisorUnlockType.Tournament);
        list.Sort((x, y) => AdvisorBase.compare(x, y, AdvisorSortType.Rarity, PerkType.Invalid, true));

        return list.ToArray();
    }

    protected override void fetch_seconds()
    {
        m_seconds = TournamentManager.SecondsRemaining;
    }
}
