using UnityEngine;

/// <summary>
/// Offers only quitting the app; back navigation returns true without the base handling.
/// </summary>
public class PopupCloudSaveRestoreComplete : PopupBase
{
    public void on_quit_click()
    {
        Application.Quit();
    }

    public override bool navigate_backwards()
    {
        return true;
    }
}
