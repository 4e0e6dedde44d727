using System.Collections;

using UnityEngine;

/// <summary>
/// Lets the player choose between the cloud save and the device save, showing each one's soft
/// currency and save time. In automatic mode cloud data is already known, so the ready view shows
/// and refreshing starts at once. In manual mode a loading view shows while cloud data is fetched.
/// Cloud save manager events then either switch to the ready view or swap the popup for an error
/// message. Both choices open the restore confirmation with a restore type, and back navigation
/// counts as keeping the device save.
/// </summary>
public class PopupCloudSaveRestore : PopupBase
{
    public static bool Pending { get; set; }

    /// <summary>
    /// Set only by show_if_pending and cleared on dismiss; it picks the automatic layout and the
    /// automatic cloud restore type.
    /// </summary>
    static bool s_is_automatic = false;

    [SerializeField] GameObject m_display_automatic;
    [SerializeField] GameObject m_display_loading;
    [SerializeField] GameObject m_display_manual;
    [SerializeField] GameObject m_display_ready;
    [SerializeField] UILabel m_label_currency_soft_cloud;
    [SerializeField] UILabel m_label_currency_soft_device;

    [SerializeField] UILabel m_label_date_device;
    [SerializeField] UILabel m_label_date_cloud;
    [SerializeField] UILabel m_label_time_device;
    [SerializeField] UILabel m_label_time_cloud;

    Coroutine m_refresh_coroutine;

    /// <!-- Public Methods -->
    public static bool show_if_pending()
    {
        if (!Pending)
            return false;

        // Pending is cleared before the cloud data check, so the request is used up even when
        // nothing is shown.
        Pending = false;

        if (!CloudSaveHandler.HasCloudData)
        {
            return false;
        }

        s_is_automatic = true;

        PopupManager.show<PopupCloudSaveRestore>();
        return true;
    }

    /// <!-- Event Handlers -->
    public void on_cloud_click()
    {
        PopupManager.show<PopupCloudSaveRestoreConfirmation>(s_is_automatic ? CloudRestoreType.RestoreCloudAuto : CloudRestoreType.RestoreCloudManual);
    }

    public void on_local_click()
    {
        PopupManager.show<PopupCloudSaveRestoreConfirmation>(CloudRestoreType.RestoreDevice);
    }

    public override bool navigate_backwards()
    {
        if (base.navigate_backwards())
        {
            // Going back counts as choosing the device save.
            on_local_click();
            return true;
        }

        return false;
    }

    /// <!-- PopupBase -->
    protected override void on_show_start()
    {
        base.on_show_start();
        disable_input(this);

        // All four displays are hidden first, and the branch below turns on the ones this mode
        // needs.
        NGUITools.SetActive(m_display_automatic, false);
        NGUITools.SetActive(m_display_loading, false);
        NGUITools.SetActive(m_display_manual, false);
        NGUITools.SetActive(m_display_ready, false);

        if (s_is_automatic)
        {
            NGUITools.SetActive(m_display_ready, true);
            NGUITools.SetActive(m_display_automatic, true);

            start_refreshing();
        }
        else
        {
            NGUITools.SetActive(m_display_loading, true);
            // In manual mode the ready view waits for the save state load events below.
            CloudSaveHandler.fetch_new_cloud_data();
        }

        // Input comes back after three seconds, whether or not loading has finished.
        GameHelper.wait_to_call(this, () => enable_input(this), 3);
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        // return to manual for future use
        s_is_automatic = false;
        // Pending is cleared too, so a request set while the popup was open does not reopen it.
        Pending = false;
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        GCCloudSaveManager.OnHeaderInfoLoadSuccessEvent += on_header_info_load_success_listener;
        GCCloudSaveManager.OnHeaderInfoLoadFailedEvent += on_header_info_load_failed_listener;
        GCCloudSaveManager.OnSaveStateLoadSuccessEvent += on_save_state_load_success_listener;
        GCCloudSaveManager.OnSaveStateLoadFailedEvent += on_save_state_load_failed_listener;
    }

    /// <!-- Private Methods -->
    void refresh()
    {
        PlayerResourceType currency_soft_type = KingdomManager.ActiveCurrencySoft;

        UIHelper.set_value(m_label_currency_soft_cloud, currency_soft_type, CloudSaveHandler.get_cloud_currency_soft(currency_soft_type));
        UIHelper.set_value(m_label_currency_soft_device, currency_soft_type, Statistics.get_num_acquired(currency_soft_type));

        // cloud date
        System.DateTime date_cloud = CloudSaveHandler.CloudDataSaveDate.ToLocalTime();
        UIHelper.set_value(m_label_date_cloud, date_cloud.ToString("MM/dd/yyyy"));
        UIHelper.set_value(m_label_time_cloud, date_cloud.ToString("hh:mm:ss tt"));

        // device date
        System.DateTime date_device = Main.Date.ToLocalTime();
        UIHelper.set_value(m_label_date_device, date_device.ToString("MM/dd/yyyy"));
        UIHelper.set_value(m_label_time_device, date_device.ToString("hh:mm:ss tt"));
    }

    void start_refreshing()
    {
        // Any running loop is stopped first, so only one refresh loop runs when both the show and
        // the load event start one.
        if (m_refresh_coroutine != null)
        {
            StopCoroutine(m_refresh_coroutine);
        }

        m_refresh_coroutine = StartCoroutine(refresh_coroutine());
    }

    IEnumerator refresh_coroutine()
    {
        // Refreshes, then waits GameHelperTycoon.WAIT_FOR_SECOND, until the loop is stopped.
        while (true)
        {
            refresh();
            yield return GameHelperTycoon.WAIT_FOR_SECOND;
        }
    }

    /// <!-- Event Handlers -->
    void on_header_info_load_success_listener()
    {
        // Events that arrive while the popup is hidden are ignored.
        if (!IsShowing)
            return;

        // A header load that succeeds still fails the popup when the header is not usable.
        if (CloudSaveHandler.IsHeaderUsable)
            return;

        dismiss();
        PopupManager.show<PopupGenericMessage>(Localization.Get("TITLE_ERROR"), Localization.Get("ERROR_CLOUD_SAVE_HEADER"));
    }

    void on_header_info_load_failed_listener(string error)
    {
        if (!IsShowing)
            return;

        dismiss();
        PopupManager.show<PopupGenericMessage>(Localization.Get("TITLE_ERROR"), Localization.Get("ERROR_CLOUD_SAVE_HEADER"));
    }

    void on_save_state_load_success_listener(string type, int epoch_date, string data)
    {
        if (!IsShowing)
            return;

        NGUITools.SetActive(m_display_loading, false);
        NGUITools.SetActive(m_display_ready, true);
        NGUITools.SetActive(m_display_automatic, s_is_automatic);
        // The manual view shows only when the automatic view, just set above, is off.
        NGUITools.SetActive(m_display_manual, !m_display_automatic.gameObject.activeSelf);

        start_refreshing();
    }

    void on_save_state_load_failed_listener(string error)
    {
        if (!IsShowing)
            return;

        dismiss();
        PopupManager.show<PopupGenericMessage>(Localization.Get("TITLE_ERROR"), Localization.Get("ERROR_CLOUD_SAVE_STATE"));
    }
}
