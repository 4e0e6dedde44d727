/*
 * Confirms signing out of Google Play Games. Declining reopens PopupGameSocial, and confirming
 * dismisses the popup and logs out.
 */
using UnityEngine;

public class PopupGooglePlaySignOut : PopupBase
{
    // Event Handlers

    public void on_decline_click()
    {
        dismiss();
        PopupManager.show<PopupGameSocial>();
    }

    public void on_sign_out_click()
    {
        dismiss();
        GCGooglePlayGamesManager.Instance.logout();
    }

    // UIInput

    public override bool navigate_backwards()
    {
        // Back navigation counts as declining when the base handles it, so it also reopens
        // PopupGameSocial.
        if (base.navigate_backwards())
        {
            on_decline_click();
            return true;
        }

        return false;
    }
}
