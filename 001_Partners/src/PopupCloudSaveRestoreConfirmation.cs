/*
 * Asks the player to confirm whether cloud save data or device data should win. show reads a
 * CloudRestoreType from the arguments and opens the popup only for a valid type. on_show_start
 * shows one of three displays and fills two labels with the soft currency totals from the cloud
 * and from the device, ordered by restore type. on_confirm_click closes every popup, then either
 * clears the cloud data and saves, or loads the cloud save.
 */
using UnityEngine;

public class PopupCloudSaveRestoreConfirmation : PopupBase
{
    /// <summary>
    /// Set by invoke_show before base.show so that on_show_start can read it, and reset to Invalid
    /// after a confirm.
    /// </summary>
    private CloudRestoreType m_cloud_restore_type = CloudRestoreType.Invalid;

    [SerializeField]
    private GameObject m_display_automatic;

    [SerializeField]
    private GameObject m_display_device;

    [SerializeField]
    private GameObject m_display_manual;

    [SerializeField]
    private UILabel m_label_description_00;

    [SerializeField]
    private UILabel m_label_description_01;

    // PopupBase (abstract) Interface

    public override void show(params object[] args)
    {
        if (args.Length > 0)
        {
            // get_enum falls back to Invalid when no restore type is found, and invoke_show then
            // returns without showing anything.
            invoke_show(GameHelperTycoon.get_enum<CloudRestoreType>(args, CloudRestoreType.Invalid), args);
        }
    }

    // Event Handlers

    public void on_confirm_click()
    {
        PopupManager.dismiss_all();

        // RestoreDevice keeps the device progress by clearing cloud data and then calling
        // Main.save(true). Both cloud types take the else branch and load the cloud save.
        if (m_cloud_restore_type == CloudRestoreType.RestoreDevice)
        {
            CloudSaveHandler.clear_cloud_data();
            Main.save(true);
        }
        else
        {
            CloudSaveHandler.load();
        }

        m_cloud_restore_type = CloudRestoreType.Invalid;
    }

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();
        // Input stays disabled until the delayed call below re-enables it 3 seconds later, so the
        // confirm button cannot be used during that time.
        disable_input(this);

        NGUITools.SetActive(m_display_automatic, m_cloud_restore_type == CloudRestoreType.RestoreCloudAuto);
        NGUITools.SetActive(m_display_manual, m_cloud_restore_type == CloudRestoreType.RestoreCloudManual);
        NGUITools.SetActive(m_display_device, m_cloud_restore_type == CloudRestoreType.RestoreDevice);

        PlayerResourceType currency_soft = KingdomManager.ActiveCurrencySoft;
        string cloud_soft = StringDefinitions.build_string(currency_soft, CloudSaveHandler.get_cloud_currency_soft(currency_soft));
        string device_soft = StringDefinitions.build_string(currency_soft, Statistics.get_num_acquired(currency_soft));

        // The cloud types put the cloud amount in the first label and the device amount in the
        // second, and RestoreDevice swaps them. Any other value leaves both labels unchanged.
        switch (m_cloud_restore_type)
        {
            case CloudRestoreType.RestoreCloudAuto:
            case CloudRestoreType.RestoreCloudManual:
            UIHelper.set_loc(m_label_description_00, "DESCRIPTION_CLOUD_LOAD_CONFIRM_00", cloud_soft);
            UIHelper.set_loc(m_label_description_01, "DESCRIPTION_CLOUD_LOAD_CONFIRM_01", device_soft);
            break;

            case CloudRestoreType.RestoreDevice:
            UIHelper.set_loc(m_label_description_00, "DESCRIPTION_DEVICE_LOAD_CONFIRM_00", device_soft);
            UIHelper.set_loc(m_label_description_01, "DESCRIPTION_DEVICE_LOAD_CONFIRM_01", cloud_soft);
            break;
        }

        GameHelper.wait_to_call(this, () =>
        {
            enable_input(this);
        }, 3f);
    }

    // Member Functions

    private void invoke_show(CloudRestoreType cloud_confirmation_type, params object[] args)
    {
        if (cloud_confirmation_type == CloudRestoreType.Invalid)
        {
            return;
        }

        m_cloud_restore_type = cloud_confirmation_type;
        base.show(args);
    }
}
