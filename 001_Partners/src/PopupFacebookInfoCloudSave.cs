/*
 * Prompt to log in to Facebook for cloud saving. It closes itself as soon as it shows if the
 * player is already logged in, and its button starts the connect flow.
 */
using UnityEngine;

public class PopupFacebookInfoCloudSave : PopupBase
{
    // Event Handlers

    public void on_login_click()
    {
        dismiss();
        on_facebook_connect_click();
    }

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();

        if (GCFacebookManager.Instance.IsLoggedIn)
        {
            dismiss();
            return;
        }
    }
}
