/*
 * Facebook account popup that shows either the login or the logout display, depending on the login
 * state. Login dismisses and starts the inherited connect flow, and logout dismisses and logs out.
 */
using UnityEngine;

public class PopupFacebookInfo : PopupBase
{
    [SerializeField]
    private GameObject m_display_login;

    [SerializeField]
    private GameObject m_display_logout;

    // Event Handlers

    public void on_login_click()
    {
        dismiss();
        on_facebook_connect_click();
    }

    public void on_logout_click()
    {
        dismiss();
        GCFacebookManager.Instance.logout();
    }

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();

        // The login state is read once per show, so the displays do not follow login changes while
        // the popup stays open.
        bool is_logged_in = GCFacebookManager.Instance.IsLoggedIn;
        NGUITools.SetActive(m_display_login, !is_logged_in);
        NGUITools.SetActive(m_display_logout, is_logged_in);
    }
}
