public class PopupVideoNotReady : PopupTimed
{
    /* PROPERTIES: STATIC */

    public static bool Pending { get; set; }



    /* METHODS: PUBLIC - Popup Show If Pending (Static) */

    public static bool show_if_pending()
    {
        // Unlike the other reminders, Pending stays set until the popup is actually shown.
        if (!Pending) return false;

        PopupManager.show<PopupVideoNotReady>();
        Pending = false;
        return true;
    }
}
