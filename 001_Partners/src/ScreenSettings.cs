/*
 * Drives the settings screen. Toggle buttons flip values held by SoundManager, Main and UIManager,
 * then call refresh_buttons to redraw every toggle's tween state. Cloud save and load check
 * connectivity and Facebook login before opening their popups; their availability is recomputed
 * from app version and tournament state. A language dictionary maps identifiers to localized
 * names, and it is rebuilt on Awake and OnLocalize to feed the popup list. Purchase restore
 * subscribes to the IAPHelper events for a single request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenSettings : ScreenBase
{
    #region Variables
    /// <summary>
    /// Static events, so any listener hears clicks from whichever ScreenSettings instance raised
    /// them. They are invoked only after the click has been handled.
    /// </summary>
    public static event Action on_feedback_click_event;
    public static event Action on_number_format_click_event;
    
    [SerializeField]
    private Transform m_widget_anchor_cloud_load;

    [SerializeField]
    private Transform m_widget_anchor_cloud_save;

    [SerializeField]
    private UIButton m_button_cloud_load;

    [SerializeField]
    private UIButton m_button_cloud_save;

    [SerializeField]
    private UIButton m_button_restore;

    [SerializeField]
    private UIGrid m_grid_buttons;

    [SerializeField]
    private UILabel m_label_version_number;
    
    [SerializeField]
    private UILabel m_label_language;

    [SerializeField]
    private UIPopupList m_popup_list_language;

    /// <summary>
    /// Each tween array is driven by refresh_buttons with a flag derived from its setting. Music
    /// and SFX pass their mute state, notifications pass the negated on-state, vibration passes the
    /// on-state, and number format passes whether it is Default.
    /// </summary>
    [SerializeField]
    private UITweener[] m_tweens_music;

    [SerializeField]
    private UITweener[] m_tweens_notifications;

    [SerializeField]
    private UITweener[] m_tweens_number_format;

    [SerializeField]
    private UITweener[] m_tweens_sfx;

    [SerializeField]
    private UITweener[] m_tweens_vibration;

    /// <summary>
    /// Email to receive feedback when not possible in-game.
    /// </summary>
    [SerializeField]
    private string m_feedback_email;
    
    [SerializeField]
    private string m_privacy_url;

    [SerializeField]
    private string m_terms_of_service_url;

    [SerializeField]
    private string m_tips_hints_url;

    /// <summary>
    /// The key is the identifier assigned to UIManager.Language; the value is the localized display
    /// name shown in the popup list.
    /// </summary>
    private Dictionary<string, string> m_languages;
    #endregion

    #region Button Methods
    public void on_cloud_load_click() 
    {
        // The checks run in a fixed order: no connection shows a popup, then no Facebook login
        // shows an info popup. If CloudSaveHandler cannot fetch data, the method returns silently
        // and the screen stays open.
        if (NetworkStateManager.isConnected == false)
        {
            PopupManager.show<PopupNoInternet>();
            return;
        }

        if (GCFacebookManager.Instance.IsLoggedIn == false)
        {
            PopupManager.show<PopupFacebookInfoCloudSave>();
            return;
        }
        else if (!CloudSaveHandler.CanFetchData)
            return;
         
        dismiss();
        PopupManager.show<PopupCloudSaveRestore>();
    }

    public void on_cloud_load_unavailable_click() 
    {
        var description = string.Empty;

        // The tournament message is chosen only when the player is enrolled and the cloud data's
        // tournament ID differs from the current one. Every other case falls back to the
        // app-update message.
        if (TournamentManager.IsEnrolled && CloudSaveHandler.CloudDataTournamentID != TournamentManager.TournamentID)
        {
            description = Localization.Get("DESCRIPTION_TOURNAMENT_CLOUD_LOAD_RESTRICTED");
        }
        else
        {
            description = Localization.Get("DESCRIPTION_APP_UPDATE_REQUIRED");
        }

        show_widget_unavailable_info(m_widget_anchor_cloud_load, description);
    }

    public void on_cloud_save_click() 
    {
        if (NetworkStateManager.isConnected == false)
        {
            PopupManager.show<PopupNoInternet>();
            return;
        }

        if (GCFacebookManager.Instance.IsLoggedIn == false)
        {
            PopupManager.show<PopupFacebookInfoCloudSave>();
            return;
        }

        dismiss();
        PopupManager.show<PopupCloudSaveConfirmation>();
    }

    public void on_cloud_save_unavailable_click() 
    {
        show_widget_unavailable_info(m_widget_anchor_cloud_save, Localization.Get("DESCRIPTION_APP_UPDATE_REQUIRED"));
    }

    public void on_facebook_click() 
    {
        // A logged-in user stays on this screen with an info popup; otherwise the screen is
        // dismissed before connecting.
        if (GCFacebookManager.Instance.IsLoggedIn) 
        {
            PopupManager.show<PopupFacebookInfo>();
        }
        else 
        {
            dismiss();
            on_facebook_connect_click();
        }
    }

    public void on_music_click() 
    {
        SoundManager.MuteMusic = !SoundManager.MuteMusic;
        refresh_buttons();
    }

    public void on_sfx_click() 
    {
        SoundManager.MuteSFX = !SoundManager.MuteSFX;
        refresh_buttons();
    }

    public void on_notifications_click()
    {
        Main.NotificationsOn = !Main.NotificationsOn;
        refresh_buttons();
    }

    public void on_number_format_click()
    {
        // Scientific returns to the last non-scientific format stored in NumberFormatLPV, or to
        // Default if that value is itself Scientific. Any other format switches to Scientific.
        if (UIManager.NumberFormat == NumberFormat.Scientific)
            UIManager.NumberFormat = UIManager.NumberFormatLPV == NumberFormat.Scientific ? NumberFormat.Default : UIManager.NumberFormatLPV;
        else
            UIManager.NumberFormat = NumberFormat.Scientific;

        refresh_buttons();
        // The event fires after refresh_buttons, so listeners see the already updated
        // NumberFormat.
        if (on_number_format_click_event != null)
            on_number_format_click_event();
    }

    public void on_vibration_click()
    {
        Main.VibrationOn = !Main.VibrationOn;
        refresh_buttons();
    }

    public void on_feedback_click() 
    {
        if (NetworkStateManager.isConnected == false)
        {
            PopupManager.show<PopupNoInternet>();
            return;
        }

        // Uses the in-game feedback screen when it is available, and otherwise opens
        // m_feedback_email through open_url. The feedback event is raised in both cases, but not
        // when offline.
        if (ScreenSendFeedback.IsAvailable)
            ScreenManager.show<ScreenSendFeedback>();
        else
            UIManager.open_url(m_feedback_email);

        if (on_feedback_click_event != null)
            on_feedback_click_event();
    }

    public void on_privacy_click() 
    {
        UIManager.open_url(m_privacy_url);
    }

    public void on_language_change() 
    {
        // Searches linearly for the entry whose display name equals the popup's selected value,
        // then applies that entry's key. If nothing matches, the language stays unchanged.
        using (Dictionary<string, string>.Enumerator enumerator = m_languages.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (m_popup_list_language.value == enumerator.Current.Value)
                {
                    UIManager.Language = enumerator.Current.Key;
                    refresh_language();
                    break;
                }
            }
        }
        // The version label is rebuilt after any language change, even when no match was found.
        UIHelper.set_value(m_label_version_number, StringDefinitions.build_version_number());
    }

    public void on_restore_click()
    {
        // Both handlers are attached before restore_transactions is called, so a result reported
        // during that call is still caught.
        IAPHelper.OnRestoreTransactionsFailedEvent += on_store_kit_restore_transactions_failed_listener;
        IAPHelper.OnRestoreTransactionsFinishedEvent += on_store_kit_restore_transactions_finished_listener;
        IAPHelper.restore_transactions();
    }

    public void on_terms_of_service_click() 
    {
        UIManager.open_url(m_terms_of_service_url);
    }

    public void on_tips_hints_click() 
    {
        UIManager.open_url(m_tips_hints_url);
    }

    public void on_quit_click() 
    {
        dismiss();
        PopupManager.show<PopupQuitGame>();
    }
    #endregion

    #region ScreenBase Methods
    protected override void on_show_start() 
    {
        base.on_show_start();
        refresh_buttons();
        refresh_language();
        UIHelper.set_value(m_label_version_number, StringDefinitions.build_version_number());
    }
    #endregion

    #region Inherited Methods
    protected override void add_listeners()
    {
        base.add_listeners();

        // Any successful cloud load raises this, and the handler refreshes buttons only while the
        // screen is showing.
        GCCloudSaveManager.OnSaveStateLoadSuccessEvent += on_save_state_load_success_listener;
    }
    #endregion

    #region Methods
    private void refresh_buttons()
    {
        UIHelper.play(m_tweens_music, SoundManager.MuteMusic);
        UIHelper.play(m_tweens_sfx, SoundManager.MuteSFX);
        UIHelper.play(m_tweens_notifications, !Main.NotificationsOn);
        UIHelper.play(m_tweens_number_format, UIManager.NumberFormat == NumberFormat.Default);
        UIHelper.play(m_tweens_vibration, Main.VibrationOn);

        // The restore button is shown only on iOS, and the grid is repositioned right after so the
        // layout accounts for it.
        NGUITools.SetActive(m_button_restore, Platforms.IsiOS);
        m_grid_buttons.Reposition();
        // Both cloud buttons start from the app-version check; the tournament branches below can
        // then only turn load off, never back on.
        m_button_cloud_save.IsAvailable = CloudSaveHandler.IsAppVersionCurrent;
        m_button_cloud_load.IsAvailable = CloudSaveHandler.IsAppVersionCurrent;

        // Cloud load is blocked while enrolled in an active tournament or while a tournament
        // reward is unclaimed; the first condition is checked first.
        if (TournamentManager.FeatureState == FeatureState.Active && TournamentManager.IsEnrolled)
        {
            m_button_cloud_load.IsAvailable = false;
        }
        else if (TournamentManager.get_unclaimed_reward() != null)
        {
            m_button_cloud_load.IsAvailable = false;
        }
    }

    private void refresh_language() 
    {
        // The dictionary indexer throws if UIManager.Language is not one of the identifiers added
        // in build_languages.
        UIHelper.set_value(m_label_language, m_languages[UIManager.Language]);
        m_popup_list_language.value = m_languages[UIManager.Language];
    }

    private void on_store_kit_restore_transactions_failed_listener(string error) 
    {
        // Each outcome handler detaches both handlers, so a request's listeners are removed
        // whichever event arrives.
        IAPHelper.OnRestoreTransactionsFailedEvent -= on_store_kit_restore_transactions_failed_listener;
        IAPHelper.OnRestoreTransactionsFinishedEvent -= on_store_kit_restore_transactions_finished_listener;

        PopupManager.show<PopupGenericMessage>(Localization.Get("TITLE_ERROR"), Localization.Get("DESCRIPTION_PURCHASES_RESTORE_FAILED"));
    }

    private void on_store_kit_restore_transactions_finished_listener() 
    {
        IAPHelper.OnRestoreTransactionsFailedEvent -= on_store_kit_restore_transactions_failed_listener;
        IAPHelper.OnRestoreTransactionsFinishedEvent -= on_store_kit_restore_transactions_finished_listener;

        PopupManager.show<PopupGenericMessage>(Localization.Get("TITLE_PURCHASES_RESTORED"), Localization.Get("DESCRIPTION_PURCHASES_RESTORED"));
    }

    private void build_languages() 
    {
        // The localized names are fetched at build time, which is why this runs again from
        // OnLocalize to pick up the new language.
        m_languages = new Dictionary<string, string>
        {
            { "German", Localization.Get("LANGUAGE_GERMAN") },
            { "English", Localization.Get("LANGUAGE_ENGLISH") },
            { "Spanish", Localization.Get("LANGUAGE_SPANISH") },
            { "French", Localization.Get("LANGUAGE_FRENCH") },
            { "Italian", Localization.Get("LANGUAGE_ITALIAN") },
            { "Dutch", Localization.Get("LANGUAGE_DUTCH") },
            { "Norwegian", Localization.Get("LANGUAGE_NORWEGIAN") },
            { "Portuguese", Localization.Get("LANGUAGE_PORTUGUESE") },
            { "Russian", Localization.Get("LANGUAGE_RUSSIAN") },
            { "Chinese (Simplified)", Localization.Get("LANGUAGE_CHINESE_SIMPLIFIED") },
            { "Chinese (Traditional)", Localization.Get("LANGUAGE_CHINESE_TRADITIONAL") },
            { "Japanese", Localization.Get("LANGUAGE_JAPANESE") },
            { "Korean", Localization.Get("LANGUAGE_KOREAN") }
        };

        // Values are copied into a list, then the popup is cleared and refilled in dictionary
        // enumeration order, so repeated builds do not duplicate entries.
        List<string> list = new List<string>(m_languages.Count);
        using (Dictionary<string, string>.Enumerator enumerator = this.m_languages.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                list.Add(enumerator.Current.Value);
            }
        }
        m_popup_list_language.Clear();
        
        for (int i = 0; i < list.Count; i++)
        {
            m_popup_list_language.AddItem(list[i]);
        }
        // Re-selects the current language in the rebuilt popup so the label and selection match
        // the new names.
        refresh_language();
    }

    private void on_save_state_load_success_listener(string type, int epoch_date, string data)
    {
        // Ignores loads while hidden; on_show_start will refresh anyway the next time the screen
        // appears.
        if (IsShowing)
            refresh_buttons();
    }
    #endregion
    

    #region Unity Mehtods
    private void OnLocalize()
    {
        build_languages();
    }

    protected override void Awake() 
    {
        base.Awake();
        // Runs after base.Awake so the dictionary and popup exist before the first on_show_start
        // calls refresh_language.
        build_languages();
    }
    #endregion
}
