/*
 * Its button closes the popup and opens a Facebook request for crate keys.
 */
using UnityEngine;

public class PopupFacebookNoRequests : PopupBase
{
    // Event Handlers

    public void on_facebook_request_click()
    {
        dismiss();
        show_facebook_request(PlayerResourceType.CrateKey);
    }
}
