/// <summary>
/// Asks before saving to the cloud; confirming closes the popup and then calls Main.save(true).
/// Input is blocked for the first three seconds.
/// </summary>
public class PopupCloudSaveConfirmation : PopupBase
{
    public void on_confirm_click()
    {
        dismiss();
        Main.save(true);
    }

    /// <!-- PopupBase -->
    protected override void on_show_start()
    {
        base.on_show_start();

        disable_input(this);
        GameHelper.wait_to_call(this, () => enable_input(this), 3);
    }
}
