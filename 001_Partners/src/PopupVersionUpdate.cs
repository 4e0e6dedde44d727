using UnityEngine;



public class PopupVersionUpdate : PopupBase
{
    public const int PLAYER_LEVEL_REQUIREMENT = 9;
    public const int SESSION_REQUIREMENT = 2;



    /* PROPERTIES: STATIC */

    public static bool Pending { get; set; }



    /* METHODS: PUBLIC - Popup Show If Pending (Static)*/

    public static bool show_if_pending()
    {
        if (!Pending) return false;
        Pending = false;

        // Do not present if there is no update - session - level requirements - advisors requirement.
        if (!ABVariables.IS_UPDATE_AVAILABLE.Value ||
            Main.Session < SESSION_REQUIREMENT ||
            PlayerManager.Level < PLAYER_LEVEL_REQUIREMENT ||
            Statistics.get_num_advisors_unlocked(LineageType.Earth) == 0)
            return false;

        PopupManager.show<PopupVersionUpdate>();
        return true;
    }



    /* METHODS: PUBLIC - Button (Click) */

    public void on_confirm_click()
    {
        dismiss();
        UIManager.open_url(Main.WebAddressMarket);
    }
}
