/*
 * One-time popup announcing new content tied to the VERSION constant. VersionShown persists,
 * through SaveSystem, the version last shown. show_if_pending shows the popup only when several
 * conditions hold, and dismissing stores VERSION.
 */
using UnityEngine;

public class PopupNewContent : PopupBase
{
    private const string SAVE_KEY_VERSION = "PopupNewContent::Version";
    private const float VERSION = 2.07f;

    // Static Properties

    public static bool Pending
    {
        get;
        set;
    }

    public static float VersionShown
    {
        get { return SaveSystem.get_float(SAVE_KEY_VERSION); }
        private set { SaveSystem.set_float(SAVE_KEY_VERSION, value); }
    }

    // Static Member Functions

    public static bool show_if_pending()
    {
        // Pending is cleared when the app version is not newer than the one shown, is older than
        // VERSION, or the shown version already equals VERSION. With app 2.07 and nothing shown
        // yet, all three checks pass.
        if (AppInfo.Instance.Version <= VersionShown || AppInfo.Instance.Version < VERSION || VersionShown == VERSION)
        {
            Pending = false;
        }
        
        // Pending is also cleared during the first session and while no MotoCity house has been
        // purchased.
        if (Main.Session < 2)
        {
            Pending = false;
        }
        
        if (Statistics.get_num_house_purchases(KingdomType.MotoCity) == 0)
        {
            Pending = false;
        }

        if (!Pending)
        {
            return false;
        }

        PopupManager.show<PopupNewContent>();
        Pending = false;

        return true;
    }

    // PopupBase

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        // Stored on dismiss so that the VersionShown == VERSION check stops later shows.
        VersionShown = VERSION;
    }
}
