/*
 * Waiting popup shown while a Facebook login runs. On show it listens for cloud data, starts the
 * login and arms a timeout that fails the login after m_time_out seconds. A completed login swaps
 * this popup for PopupFacebookConnected. A login failure or a cloud-save load failure swaps it for
 * PopupFacebookDisconnected with a combined error message. Every outcome checks IsShowing first.
 */
using UnityEngine;

public class PopupFacebookConnecting : PopupBase
{
    [SerializeField]
    private float m_time_out;

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();

        // Removing the listener before adding it keeps repeated shows from subscribing the same
        // handler twice.
        CloudSaveHandler.on_cloud_data_available_event -= on_cloud_data_available_listener;
        CloudSaveHandler.on_cloud_data_available_event += on_cloud_data_available_listener;

        GCFacebookManager.Instance.login(); 

        // The timeout takes the same path as a real login failure with an empty message, so the
        // error shows only the localized line.
        GameHelper.wait_to_call(this, () =>
        {
            on_login_failed_listener(string.Empty);
        }, m_time_out);
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        GCCloudSaveManager.OnHeaderInfoLoadFailedEvent += on_cloud_save_header_failed_listener;
        GCCloudSaveManager.OnSaveStateLoadFailedEvent += on_cloud_save_save_state_failed_listener;
        GCFacebookManager.on_login_failed_event += on_login_failed_listener;
        GCFacebookManager.on_login_complete_event += on_login_complete_listener;
    }

    // Member Functions

    private void dismiss_on_failure(string message_00, string message_01)
    {
        if (IsShowing)
        {
            dismiss();
            // The blank-line separator appears only when a second message exists: ("A", "B") gives
            // "A\n\nB", while ("A", "") gives "A".
            string error_message = string.Format("{0}{1}{2}", message_00, string.IsNullOrEmpty(message_01) ? string.Empty : "\n\n", message_01);
            PopupManager.show<PopupFacebookDisconnected>(error_message);
        }
    }

    // Event Handlers

    private void on_cloud_data_available_listener()
    {
        // One-shot handler: it unsubscribes itself, flags the cloud restore popup as pending and
        // asks PopupManager to queue pending popups.
        CloudSaveHandler.on_cloud_data_available_event -= on_cloud_data_available_listener;

        PopupCloudSaveRestore.Pending = true;
        PopupManager.queue_pending_popups();
    }

    private void on_login_complete_listener()
    {
        if (IsShowing)
        {
            dismiss();
            PopupManager.show<PopupFacebookConnected>();
        }
    }

    private void on_cloud_save_header_failed_listener(string message)
    {
        dismiss_on_failure(Localization.Get("ERROR_CLOUD_SAVE_HEADER"), message);
    }

    private void on_cloud_save_save_state_failed_listener(string message)
    {
        dismiss_on_failure(Localization.Get("ERROR_CLOUD_SAVE_STATE"), message);
    }

    private void on_login_failed_listener(string message)
    {
        dismiss_on_failure(Localization.Get("ERROR_FACEBOOK_CANNOT_LOGIN"), message);
    }
}
