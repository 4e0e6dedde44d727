using UnityEngine;



public class PopupPrestigeReminder : PopupConfirmation
{
    private const string SAVE_KEY_SHOW_COUNT = "PopupPrestigeReminder::ShowCount";



    /* MEMBERS */

    [SerializeField] private UILabel m_label_button = null;
    [SerializeField] private GameObject[] m_displays = new GameObject[0];



    /* PROPERTIES: STATIC */

    // Returns the number of times this popup has been shown.
    public static int ShowCount
    {
        get { return SaveSystem.get_int(SAVE_KEY_SHOW_COUNT, 0); }
        private set { SaveSystem.set_int(SAVE_KEY_SHOW_COUNT, value); }
    }

    // Returns the number of times this popup needs to still be shown before we turn it off.
    public static int NumRemaining
    {
        // This can go negative once ShowCount passes the remote-config target, since the value is
        // not clamped.
        get { return ABVariables.TUTORIAL_PRESTIGE_REMINDER_SHOW_COUNT.Value - ShowCount; }
    }



    /* METHODS: PUBLIC - Overrides */

    public override void invoke_confirm_callback()
    {
        // Only a Confirm decision opens the prestige confirmation; any other decision closes the
        // popup without further action.
        if (DescisionState != State.Confirmed) return;

		PopupManager.show<PopupPrestigeConfirmation>();
    }



    /* METHODS: PROTECTED */

    protected override void on_show_start()
    {
        base.on_show_start();

        // Display the current step
        NGUITools.SetActive(m_displays, false);
        // ShowCount is read and then incremented, so the first show picks display 0; once it
        // passes the last index the last display repeats. With an empty array the clamp gives -1
        // and indexing throws.
        NGUITools.SetActive(m_displays[Mathf.Clamp(ShowCount++, 0, m_displays.Length - 1)], true);

        string currency = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.ActiveCurrencyPrestige];
        string title = Localization.Format("TITLE_PRESTIGE_REMINDER", currency);
        string desc_0 = Localization.Format("DESCRIPTION_PRESTIGE_REMINDER_NOW", currency);
        string desc_1 = Localization.Format("DESCRIPTION_PRESTIGE_REMINDER_DOUBLE", currency);

        UIHelper.set_loc(m_label_button, "LABEL_ACTIVATE_CURRENCY_PRESTIGE", currency);
        show(title, desc_0, desc_1);
    }
}
