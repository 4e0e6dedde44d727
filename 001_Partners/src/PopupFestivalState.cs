/*
 * Announces the festival's preview and active states, at most once per state for each festival
 * date. show_if_pending shows the popup only when it is flagged as pending, the festival is
 * available and the current state is not yet marked viewed. Dismissing marks the current state as
 * viewed. Each save key combines the state name with the A/B festival date stripped of whitespace,
 * so a new date gives unviewed keys. Extra timer labels mirror the base timer text.
 */
using UnityEngine;

public class PopupFestivalState : PopupBase
{
    private const string SAVE_KEY_BASE = "PopupFestivalState::";

    /// <summary>
    /// An empty value means the keys are not built yet, and get_save_key builds both together.
    /// </summary>
    private static string s_save_key_active = string.Empty;
    private static string s_save_key_preview = string.Empty;

    [SerializeField]
    private GameObject m_display_active;

    [SerializeField]
    private GameObject m_display_preview;

    [SerializeField]
    private UILabel[] m_label_timers;

    // Static Properties

    public static bool Pending
    {
        get;
        set;
    }

    // Static Member Functions

    public static bool show_if_pending()
    {
        // The checks run in order, and Pending is cleared only when the popup is actually shown. A
        // blocked call leaves it set for later attempts.
        if (!Pending)
        {
            return false;
        }

        if (!FestivalManager.IsAvailable)
        {
            return false;
        }

        if (is_viewed(FestivalManager.FeatureState))
        {
            return false;
        }

        PopupManager.show<PopupFestivalState>();
        Pending = false;

        return true;
    }

    public static bool is_viewed(FeatureState festival_state)
    {
        return SaveSystem.get_bool(get_save_key(festival_state));
    }

    private static void set_viewed(FeatureState festival_state)
    {
        SaveSystem.set_bool(get_save_key(festival_state), true);
    }

    private static string get_save_key(FeatureState festival_state)
    {
        // Both keys are built on the first call and cached in static fields, using the date value
        // present at that time.
        if (string.IsNullOrEmpty(s_save_key_active))
        {
            s_save_key_active = build_save_key(FeatureState.Active);
            s_save_key_preview = build_save_key(FeatureState.Preview);
        }

        switch (festival_state)
        {
            case FeatureState.Active: return s_save_key_active;
            case FeatureState.Preview: return s_save_key_preview;
            // States other than Active and Preview map to an empty key.
            default: return string.Empty;
        }
    }

    private static string build_save_key(FeatureState festival_state)
    {
        // A key is SAVE_KEY_BASE, then the cached name of the state, then the festival date value
        // with its whitespace removed.
        return SAVE_KEY_BASE + EnumCache.FEATURE_STATE[festival_state] + GameHelperTycoon.remove_whitespace(ABVariables.FESTIVAL_DATE_ACTIVE.Value);
    }

    // PopupBase

    protected override void on_show_start()
    {
        base.on_show_start();

        FeatureState festival_state = FestivalManager.FeatureState;
        NGUITools.SetActive(m_display_active, festival_state == FeatureState.Active);
        NGUITools.SetActive(m_display_preview, festival_state == FeatureState.Preview);
        StartCoroutine(timer_coroutine());
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        // Marks the state current at dismissal, which is read again here rather than taken from
        // show time.
        set_viewed(FestivalManager.FeatureState);
    }

    protected override void fetch_seconds()
    {
        m_seconds = FestivalManager.SecondsRemaining;
    }

    protected override void on_timer_changed()
    {
        // Copies the main timer text into every extra timer label whenever the timer changes.
        UIHelper.set_value(m_label_timers, m_label_timer.text);
    }

    protected override void add_listeners()
    {
        base.add_listeners();
        FestivalManager.on_festival_state_changed_event += on_festival_state_changed_listener;
    }

    protected override void remove_listeners()
    {
        base.remove_listeners();
        FestivalManager.on_festival_state_changed_event -= on_festival_state_changed_listener;
    }

    // Event Handlers

    private void on_festival_state_changed_listener()
    {
        dismiss();
    }
}
