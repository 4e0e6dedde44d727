/// <summary>
/// Lists the active festival's advisors, sorted by rarity, with a countdown taken from
/// FestivalManager. on_show_start fills the list and then starts the timer, which reads
/// fetch_seconds.
/// </summary>
public class PopupAdvisorFestival : PopupScrollable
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
        // An empty array is returned while the popup is hidden, so a refresh then builds no list.
        if(!IsShowing)
            return new ISortable[0];

        AdvisorUnlockType unlock_type = AdvisorManager.get_unlock_type(FestivalManager.ActiveFestival, true);

        // get festival advisors
        System.Collections.Generic.List<AdvisorBase> list = AdvisorManager.Advisors.FindAll(x => x.UnlockType == unlock_type);
        list.Sort((x, y) => AdvisorBase.compare(x, y, AdvisorSortType.Rarity, PerkType.Invalid, true));

        return list.ToArray();
    }

    protected override void fetch_seconds()
    {
        m_seconds = FestivalManager.SecondsRemaining;
    }
}
