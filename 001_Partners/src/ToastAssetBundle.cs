/*
 * Points the player to the asset bundle popup when a festival or a tournament is waiting for a
 * bundle. Relevance checks are throttled, and after a bundle finishes loading the toast dismisses
 * itself if the check fails.
 */
using UnityEngine;

public class ToastAssetBundle : ToastBase
{
    private const float SECONDS_DELAY = 5f;

    /// <summary>
    /// Time of the last full check. Any check within SECONDS_DELAY of it returns false without
    /// asking the managers again.
    /// </summary>
    private double m_time_queury;

    public override void on_click()
    {
        base.on_click();
        PopupManager.show<PopupAssetBundle>();
    }
    public override void add_listeners()
    {
        base.add_listeners();
        DownloadManager.on_bundle_load_succeeded_event += on_bundle_load_succeeded_listener;
    }
    public override bool is_relevant()
    {
        if(!NetworkStateManager.isConnected)
        {
            return false;
        }
        // Nothing shows in the first five seconds of a session or while downloads are busy.
        if(Main.SecondsCurrentSession < SECONDS_DELAY || DownloadManager.Instance.IsBusy)
        {
            return false;
        }
        if(Main.CurrentTime - m_time_queury < SECONDS_DELAY)
        {
            return false;
        }
        // Stamped before the managers are asked, so a check at time 100 blocks further checks
        // until 105.
        m_time_queury = Main.CurrentTime;
        FestivalManager.check_asset_bundle();
        TournamentManager.check_asset_bundle();
        return FestivalManager.IsWaitingForAssetBundle || TournamentManager.IsWaitingForAssetBundle;
    }
    public override void show()
    {
        base.show();
    }

    private void on_bundle_load_succeeded_listener(string bundle_id, AssetBundle bundle)
    {
        if(!is_relevant())
        {
            dismiss();
        }
    }
}
