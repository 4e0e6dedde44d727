/*
 * Runs the toast layer: every ToastBase found under the bottom, left and right anchors is indexed
 * by its concrete type, and each side has at most one active toast, a queue of deferred toasts and
 * a roster sorted by priority. Toasts are requested by a poll every two seconds, by game events
 * for specific toasts, and by dequeues after popups close or a toast's dismiss tweens finish.
 * request_toast only shows a toast when nothing stronger holds its side, the left and right
 * cooldowns have expired, no prestige, popup or tutorial is running, and the map screen is
 * showing; otherwise it queues the toast. The profit-boost toast is kept out of the slots and
 * shown separately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Toaster : UIBase
{
    //--------------------------------------------------------------------------
    public enum Side
    {
        Invalid = -1,
        Left    = 0,
        Right   = 1,
        Bottom  = 2
    }

    /// <summary>
    /// Initial list capacities for the per-side rosters and queues.
    /// </summary>
    public const int NUM_TOAST_BOTTOM = 3;
    public const int NUM_TOAST_LEFT   = 13;
    public const int NUM_TOAST_RIGHT  = 15;

    private const string SAVE_KEY_DEBUG_TOAST   = "Toaster::DebugToast";
    /// <summary>
    /// Seconds between passes of request_toast_coroutine, cached once in WAIT_FOR_POLL.
    /// </summary>
    private const float  POLL_RATE              = 2.0f;
    private const float  DEBUG_TOAST_POLL_RATE  = 4.0f;

    //--------------------------------------------------------------------------
    // Members

    [SerializeField]
    private Transform m_transform_bottom = null;
    [SerializeField]
    private Transform m_transform_left   = null;
    [SerializeField]
    private Transform m_transform_right  = null;

    //--------------------------------------------------------------------------    
    [SerializeField]
    private TweenAlpha m_tween_alpha_background = null;

    //--------------------------------------------------------------------------    
    [SerializeField]
    private UISprite m_faded_background = null;

    //--------------------------------------------------------------------------    
    [SerializeField]
    private WidgetPlayerResource m_widget_currency_festival = null;

    //--------------------------------------------------------------------------
    // Cache Members

    private static readonly YieldInstruction WAIT_FOR_POLL = new WaitForSeconds(POLL_RATE);

    //--------------------------------------------------------------------------
    private Dictionary<Type, ToastBase> m_toasts = new Dictionary<Type, ToastBase>();

    //--------------------------------------------------------------------------
    private ToastProfitBoost m_toast_profit_boost = null;

    //--------------------------------------------------------------------------
    private ToastBase m_toast_active_bottom = null;
    /// <summary>
    /// One active toast per side; a slot is cleared when that toast's dismiss tweens finish, or at
    /// once on Toaster dismissal or a franchise lucky event.
    /// </summary>
    private ToastBase m_toast_active_left   = null;
    private ToastBase m_toast_active_right  = null;

    /// <summary>
    /// Toasts that were refused or pushed out; dequeue_toast drops irrelevant entries and shows the
    /// highest-priority one left.
    /// </summary>
    private List<ToastBase> m_toast_queue_bottom = new List<ToastBase>(NUM_TOAST_BOTTOM);
    private List<ToastBase> m_toast_queue_left   = new List<ToastBase>(NUM_TOAST_BOTTOM);
    private List<ToastBase> m_toast_queue_right  = new List<ToastBase>(NUM_TOAST_BOTTOM);

    /// <summary>
    /// All toasts on each side, sorted by descending priority in Awake and walked in that order by
    /// the poll.
    /// </summary>
    private List<ToastBase> m_toasts_bottom = new List<ToastBase>(NUM_TOAST_BOTTOM);
    private List<ToastBase> m_toasts_left   = new List<ToastBase>(NUM_TOAST_LEFT);
    private List<ToastBase> m_toasts_right  = new List<ToastBase>(NUM_TOAST_RIGHT);

    //--------------------------------------------------------------------------
    private double m_cooldown_left  = 0.0;
    /// <summary>
    /// Time before which a new left or right toast cannot show unless it ignores cooldowns; the
    /// bottom side has none, as get_cooldown returns 0 for it.
    /// </summary>
    private double m_cooldown_right = 0.0;

    //--------------------------------------------------------------------------
    private int m_faded_background_requests = 0;

    //--------------------------------------------------------------------------
    // Property Methods

    public bool IsDebugToastEnabled
    {
        // Kept in SaveSystem, so the value persists between sessions.
        get { return SaveSystem.get_bool(SAVE_KEY_DEBUG_TOAST); }
        set { SaveSystem.set_bool(SAVE_KEY_DEBUG_TOAST, value); }
    }

    public WidgetPlayerResource WidgetCurrencyFestival { get { return m_widget_currency_festival; } }

    //--------------------------------------------------------------------------
    // Methods

    public bool is_active<T>() where T : ToastBase
    {
        T toast = get<T>();
        // A toast that is missing, mid-tween or no longer relevant counts as inactive even if it
        // holds a slot.
        if (toast == null || toast.IsTweening || !toast.is_relevant())
        {
            return false;
        }
        else if (toast == m_toast_profit_boost)
        {
            // The profit-boost toast never takes a slot, so its active state is whether its object
            // is active in the hierarchy.
            return toast.gameObject.activeInHierarchy;
        }
        return (toast == m_toast_active_left ||
                toast == m_toast_active_right ||
                toast == m_toast_active_bottom);
    }

    //--------------------------------------------------------------------------
    public T get<T>() where T : ToastBase
    {
        ToastBase toast = null;
        // Keys are exact runtime types, so asking for a base class finds nothing unless a toast is
        // of exactly that type.
        m_toasts.TryGetValue(typeof(T), out toast);
        return (toast as T);
    }

    //--------------------------------------------------------------------------
    public void faded_background_on()
    {
        // Only the first request turns the background on, so two overlapping callers need two offs
        // before it fades.
        if (++m_faded_background_requests != 1)
        {
            return;
        }

        NGUITools.SetActive(m_faded_background, true);
        m_tween_alpha_background.ResetToBeginning();
        m_tween_alpha_background.PlayForward();
    }

    //--------------------------------------------------------------------------
    public void faded_background_off()
    {
        // An off with no open request is ignored, so the count never goes below zero.
        if (m_faded_background_requests == 0)
        {
            return;
        }

        if (--m_faded_background_requests != 0)
        {
            return;
        }

        m_tween_alpha_background.PlayReverse();
        // After the reverse fade the background is deactivated only if no new request arrived
        // during the fade.
        GameHelper.wait_to_call(this, () =>
        {
            if (m_faded_background_requests == 0)
            {
                NGUITools.SetActive(m_faded_background, false);
            }
        }, m_tween_alpha_background.duration, false);
    }

    //--------------------------------------------------------------------------

    protected override void on_show_start()
    {
        base.on_show_start();
        // The poll starts each time Toaster is shown.
        StartCoroutine(request_toast_coroutine());
    }

    //--------------------------------------------------------------------------
    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        // Queues and cooldowns are kept; only the toasts and the active slots are reset.
        foreach (var pair in m_toasts)
        {
            pair.Value.dismiss();
            NGUITools.SetActive(pair.Value, false);
        }

        m_toast_active_left   = null;
        m_toast_active_right  = null;
        m_toast_active_bottom = null;
    }

    //--------------------------------------------------------------------------
    protected override void add_listeners()
    {
        base.add_listeners();
        Achievement.on_achievement_tier_complete_event     += on_achievement_tier_complete_listener;
        FestivalManager.on_festival_state_changed_event    += on_festival_state_changed_listener;
        KingdomManager.on_kingdom_progression_event        += on_kingdom_progression_listener;
        LuckyEventManager.on_lucky_event_accepted_event    += on_lucky_event_accepted_listener;
        LuckyEventManager.on_lucky_event_available_event   += on_lucky_event_available_listener;
        PlayerManager.on_player_prestige_start_event       += on_player_prestige_start_listener;
        PopupBase.on_popup_show_event                      += on_popup_show_listener;
        PopupBase.on_popup_dismiss_event                   += on_popup_dismiss_listener;
        QuestBase.on_quest_complete_event                  += on_quest_complete_listener;
        QuestManager.on_quests_selected_event              += on_quests_selected_listener;
        ScreenBase.on_screen_show_event                    += on_screen_show_listener;
        ToastBase.on_dismiss_tweens_finished_event         += on_dismiss_tweens_finished_listener;
        TournamentManager.on_tournament_state_changed_event += on_tournament_state_changed_listener;
    }

    //--------------------------------------------------------------------------
    private void enqueue_toast(ToastBase toast)
    {
        var queue = get_queue(toast.Side);
        queue.add_unique(toast);
    }

    //--------------------------------------------------------------------------
    private bool dequeue_toast(Side side)
    {
        var queue = get_queue(side);
        // Irrelevant toasts are removed before the count check, so a queue holding only stale
        // toasts reports nothing shown.
        queue.RemoveAll((ToastBase x) => { return (!x.is_relevant()); });
        if (queue.Count == 0)
        {
            return false;
        }

        // Sort by priority

        queue.Sort((ToastBase x, ToastBase y) =>
        {
            return (x.Priority.CompareTo(y.Priority));
        });

        // The popped toast goes through the full checks of request_toast.
        return request_toast(queue.pop());
    }

    //--------------------------------------------------------------------------
    private double get_cooldown(Side side)
    {
        switch (side)
        {
            case Side.Left  : return m_cooldown_left;
            case Side.Right : return m_cooldown_right;
        }
        return 0.0;
    }

    //--------------------------------------------------------------------------
    private List<ToastBase> get_queue(Side side)
    {
        switch (side)
        {
            case Side.Bottom : return m_toast_queue_bottom;
            case Side.Left   : return m_toast_queue_left;
            case Side.Right  : return m_toast_queue_right;
        }
        // Side.Invalid or any other value has no queue and gives null.
        return null;
    }

    //--------------------------------------------------------------------------
    private ToastBase get_toast_active(Side side)
    {
        switch (side)
        {
            case Side.Bottom : return m_toast_active_bottom;
            case Side.Left   : return m_toast_active_left;
            case Side.Right  : return m_toast_active_right;
        }
        return null;
    }

    //--------------------------------------------------------------------------
    // Returns true only if the provided toast should be shown in the given UI slot.

    private bool can_show_toast(ToastBase toast)
    {
        if (toast == null)
        {
            return false;
        }
        
        // An equal priority is refused too, so an active toast is never replaced by one of the
        // same priority.
        ToastBase active = get_toast_active(toast.Side);
        if (active != null &&
            active.Priority >= toast.Priority)
        {
            return false;
        }

        double cd = get_cooldown(toast.Side);
        // The cooldown only applies to the left and right sides, since get_cooldown returns 0 for
        // the bottom.
        if (!toast.IgnoreCooldown && 
            Main.CurrentTime < cd)
        {
            return false;
        }

        if (PlayerManager.IsPrestigeOccuring)
        {
            return false;
        }

        if (PopupManager.is_any_active() ||
            TutorialManager.is_any_active())
        {
            return false;
        }

        // Relevance is checked last, after the cheaper global conditions.
        return (ScreenManager.is_active<ScreenMap>() && toast.is_relevant());
    }

    //--------------------------------------------------------------------------
    private bool request_toast<T>() where T : ToastBase
    {
        return request_toast(get<T>());
    }

    //--------------------------------------------------------------------------
    // Returns true only if toast was displayed (dequeue OR show).

    private bool request_toast(ToastBase toast)
    {
        if (toast == null)
        {
            return false;
        }

        ToastBase active = get_toast_active(toast.Side);
        // Asking for a toast already active on its side counts as shown.
        if (toast == active)
        {
            return true;
        }

        // Any refusal from can_show_toast queues the toast for a later dequeue.
        if (!can_show_toast(toast))
        {
            enqueue_toast(toast);
            return false;
        }

        var queue = get_queue(toast.Side);
        if (active != null)
        {
            // Once can_show_toast has passed, an active toast always has lower priority, so it is
            // dismissed and the newcomer queued and false returned;
            // on_dismiss_tweens_finished_listener then dequeues it once the old toast has left.
            if (active.Priority < toast.Priority ||
                !active.is_relevant())
            {
                enqueue_toast(toast);
                active.dismiss();
                return false;
            }
        }

        // A toast already waiting in the queue goes back through dequeue_toast, so the
        // highest-priority waiting toast on that side is served first, which need not be this one.
        if (queue.Contains(toast))
        {
            return dequeue_toast(toast.Side);
        }

        if (toast.Side == Side.Bottom)
        {
            m_toast_active_bottom = toast;
            m_toast_active_bottom.show();
        }
        else if (toast.Side == Side.Left)
        {
            m_toast_active_left    = toast;
            m_toast_active_left.show();
            // Showing a left or right toast starts that side's cooldown, so with a cooldown of 5 a
            // toast shown at 100 blocks others there until 105.
            m_cooldown_left        = Main.CurrentTime + ABVariables.TOAST_GLOBAL_COOLDOWN.Value;
        }
        else if (toast.Side == Side.Right)
        {
            m_toast_active_right    = toast;
            m_toast_active_right.show();
            m_cooldown_right        = Main.CurrentTime + ABVariables.TOAST_GLOBAL_COOLDOWN.Value;
        }
        return true;
    }

    //--------------------------------------------------------------------------
    private void show_static_toasts()
    {
        // Static toasts are only shown while Toaster itself is showing.
        if (!IsShowing)
        {
            return;
        }

        if (m_toast_profit_boost.is_relevant())
        {
            m_toast_profit_boost.show();
        }
    }

    //--------------------------------------------------------------------------
    private void on_ui_show()
    {
        // Only toasts flagged DismissByPopup are hidden for a popup or a non-map screen; they are
        // queued first so they can come back afterwards.
        if (m_toast_active_bottom != null &&
            m_toast_active_bottom.DismissByPopup)
        {
            enqueue_toast(m_toast_active_bottom);
            m_toast_active_bottom.dismiss();
        }

        if (m_toast_active_left != null &&
            m_toast_active_left.DismissByPopup)
        {
            enqueue_toast(m_toast_active_left);
            m_toast_active_left.dismiss();
        }

        if (m_toast_active_right != null &&
            m_toast_active_right.DismissByPopup)
        {
            enqueue_toast(m_toast_active_right);
            m_toast_active_right.dismiss();
        }

        // The profit-boost toast is not queued; show_static_toasts shows it again if it is
        // relevant.
        if (m_toast_profit_boost.DismissByPopup)
        {
            m_toast_profit_boost.dismiss();
        }
    }

    //--------------------------------------------------------------------------
    private void on_ui_dismiss()
    {
        if (!IsShowing)
        {
            return;
        }

        if (m_toast_active_bottom == null)
        {
            // Empty sides are refilled from their queues through wait_to_call with zero delay, not
            // inline.
            GameHelper.wait_to_call(this, () =>
            {
                dequeue_toast(Side.Bottom);
            }, 0.0f, false);
        }

        if (m_toast_active_left == null)
        {
            GameHelper.wait_to_call(this, () =>
            {
                dequeue_toast(Side.Left);
            }, 0.0f, false);
        }

        if (m_toast_active_right == null)
        {
            GameHelper.wait_to_call(this, () =>
            {
                dequeue_toast(Side.Right);
            }, 0.0f, false);
        }

        if (ScreenManager.is_active<ScreenMap>())
        {
            show_static_toasts();
        }
    }

    //--------------------------------------------------------------------------
    private IEnumerator request_toast_coroutine()
    {
        // The first wait gives a delay before the static toasts and the first pass.
        yield return WAIT_FOR_POLL;

        show_static_toasts();

        // Roster sizes are read once, so rosters are not expected to change after Awake.
        int length_bottom = m_toasts_bottom.Count;
        int length_left   = m_toasts_left.Count;
        int length_right  = m_toasts_right.Count;

        while (true)
        {
            yield return WAIT_FOR_POLL;
            for (int i = 0; i < length_bottom; ++i)
            {
                var toast = m_toasts_bottom[i];
                // Each side is walked in descending priority and stops at the first toast shown,
                // so at most one new toast per side per pass; refused toasts end up in that side's
                // queue.
                if (toast != m_toast_active_bottom && request_toast(toast))
                {
                    break;
                }
            }

            for (int i = 0; i < length_left; ++i)
            {
                var toast = m_toasts_left[i];
                if (toast != m_toast_active_left && request_toast(toast))
                {
                    break;
                }
            }

            for (int i = 0; i < length_right; ++i)
            {
                var toast = m_toasts_right[i];
                if (toast != m_toast_active_right && request_toast(toast))
                {
                    break;
                }
            }
        }
    }

    //--------------------------------------------------------------------------
    private void on_achievement_tier_complete_listener(Achievement achievement, int tier)
    {
        request_toast<ToastAchievement>();
    }

    //--------------------------------------------------------------------------
    private void on_festival_state_changed_listener()
    {
        request_toast<ToastFestivalTimer>();
    }

    //--------------------------------------------------------------------------
    private void on_kingdom_progression_listener(KingdomType kingdom_type)
    {
        show_static_toasts();
    }

    //--------------------------------------------------------------------------
    private void on_lucky_event_accepted_listener(LuckyEvent lucky_event)
    {
        if (!lucky_event.IsInstant)
        {
            request_toast<ToastLuckyEventTimer>();
        }
    }

    //--------------------------------------------------------------------------
    private void on_lucky_event_available_listener(LuckyEvent lucky_event)
    {
        var toast = get<ToastLuckyEvent>();
        // An event with a franchise clears the left slot and its cooldown so the lucky toast is
        // not blocked there, and delays its show by the flyoff length.
        if (lucky_event.Franchise != null)
        {
            if (m_toast_active_left != null)
            {
                m_toast_active_left.dismiss();
            }
            // The slot is cleared right away, so when that toast's tweens finish the listener no
            // longer matches it and does not restart the left cooldown.
            m_toast_active_left = null;
            m_cooldown_left     = 0.0;

            toast.set_show_tween_delay(FlyoffManager.get_flyoff_duration<FlyoffScreenLuckyEvent>(1));
        }
        request_toast(toast);
    }

    //--------------------------------------------------------------------------
    private void on_player_prestige_start_listener(bool reset)
    {
        if (m_toast_active_left == null)
        {
            return;
        }
        // The left toast is queued before it is dismissed; can_show_toast refuses everything while
        // the prestige runs.
        enqueue_toast(m_toast_active_left);
        m_toast_active_left.dismiss();
    }

    //--------------------------------------------------------------------------
    private void on_dismiss_tweens_finished_listener(ToastBase toast)
    {
        // This static event fires for every toast, so only a toast that still holds a slot clears
        // it.
        if (toast == m_toast_active_bottom)
        {
            m_toast_active_bottom = null;
        }

        if (toast == m_toast_active_left)
        {
            m_toast_active_left = null;
            // The left or right cooldown restarts from when the old toast finished leaving, not
            // from when it was shown.
            m_cooldown_left     = Main.CurrentTime + ABVariables.TOAST_GLOBAL_COOLDOWN.Value;
        }

        if (toast == m_toast_active_right)
        {
            m_toast_active_right = null;
            m_cooldown_right     = Main.CurrentTime + ABVariables.TOAST_GLOBAL_COOLDOWN.Value;
        }

        // Every empty side is checked, not just the one that was freed, and the dequeues go
        // through wait_to_call with zero delay.
        if (m_toast_active_bottom == null)
        {
            GameHelper.wait_to_call(this, () =>
            {
                dequeue_toast(Side.Bottom);
            }, 0.0f, false);
        }

        if (m_toast_active_left == null)
        {
            GameHelper.wait_to_call(this, () =>
            {
                dequeue_toast(Side.Left);
            }, 0.0f, false);
        }

        if (m_toast_active_right == null)
        {
            GameHelper.wait_to_call(this, () =>
            {
                dequeue_toast(Side.Right);
            }, 0.0f, false);
        }
    }

    //--------------------------------------------------------------------------
    private void on_popup_show_listener(PopupBase popup)
    {
        on_ui_show();
    }

    //--------------------------------------------------------------------------
    private void on_popup_dismiss_listener(PopupBase popup)
    {
        on_ui_dismiss();
    }

    //--------------------------------------------------------------------------
    private void on_quest_complete_listener(QuestBase quest)
    {
        request_toast<ToastQuest>();
    }

    //--------------------------------------------------------------------------
    private void on_quests_selected_listener()
    {
        request_toast<ToastQuestsAvailable>();
    }

    //--------------------------------------------------------------------------
    private void on_screen_show_listener(ScreenBase screen)
    {
        // Showing the map screen counts as closing an overlay, so toasts are brought back; any
        // other screen hides toasts the way a popup does.
        if (screen is ScreenMap)
        {
            on_ui_dismiss();
            return;
        }
        on_ui_show();
    }

    //--------------------------------------------------------------------------
    private void on_tournament_state_changed_listener()
    {
        request_toast<ToastTournamentTimer>();
    }

    //--------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        // Only direct children of the three anchors are collected, in bottom, left, right order.
        var toasts = new List<ToastBase>(GameHelper.get_components_in_direct_children<ToastBase>(m_transform_bottom));
        toasts.AddRange(GameHelper.get_components_in_direct_children<ToastBase>(m_transform_left));
        toasts.AddRange(GameHelper.get_components_in_direct_children<ToastBase>(m_transform_right));

        for (int i = 0; i < toasts.Count; ++i)
        {
            var toast = toasts[i];
            // Each toast is set up before its Side and Priority are read here.
            toast.setup();

            // If two toasts share a concrete type, the later one replaces the earlier in the
            // index, but both stay in their side's roster.
            m_toasts[toast.GetType()] = toast;

            if (toast.Side == Side.Bottom)
            {
                m_toasts_bottom.Add(toast);
            }
            else if (toast.Side == Side.Left)
            {
                m_toasts_left.Add(toast);
            }
            else if (toast.Side == Side.Right)
            {
                m_toasts_right.Add(toast);
            }
        }

        // Descending priority, the reverse of the queue order in dequeue_toast, because the poll
        // walks rosters from the front.
        m_toasts_bottom.Sort((ToastBase x, ToastBase y) =>
        {
            return (y.Priority.CompareTo(x.Priority));
        });
        
        m_toasts_left.Sort((ToastBase x, ToastBase y) =>
        {
            return (y.Priority.CompareTo(x.Priority));
        });
        
        m_toasts_right.Sort((ToastBase x, ToastBase y) =>
        {
            return (y.Priority.CompareTo(x.Priority));
        });

        m_toast_profit_boost = get<ToastProfitBoost>();
        // The profit-boost toast is taken out of the right roster, so the poll never requests it
        // and it never takes a slot.
        m_toasts_right.Remove(m_toast_profit_boost);
    }
}
