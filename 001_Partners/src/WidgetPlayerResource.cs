/*
 * Shows one player resource as an icon and a number label, and keeps the number in step with
 * PlayerResourceManager. Awake subscribes to the change event for the resource's group. Each
 * change either redraws at once (soft currencies) or starts a coroutine that eases the shown value
 * toward the manager's amount frame by frame, with impact particles and a tween while it counts.
 * set_widgets is the single place that turns the current value into label text, and both paths end
 * there. Pause requests hold the count still, and pull_to_foreground and restore_parent move the
 * widget under a foreground panel and back, saving and restoring collider states.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class WidgetPlayerResource : MonoBehaviour
{
    /// <summary>
    /// Smallest step magnitude used by the count animation, so the count does not crawl as the gap
    /// shrinks. A remaining gap of 0.05 is still moved as if it were 0.2, and the value is then
    /// snapped when it overshoots.
    /// </summary>
    private const double REQUIRED_DELTA = 0.2;

    /// <summary>
    /// Icon sprite for each resource type, read in change_player_resource_type. Invalid maps to an
    /// empty name, and the three income multipliers share one icon.
    /// </summary>
    private readonly Dictionary<PlayerResourceType, string> SPRITE_NAMES = new Dictionary<PlayerResourceType, string>()
    {
        { PlayerResourceType.Invalid,               string.Empty              },
        { PlayerResourceType.CrateKey,              "IconKey"                 },
        { PlayerResourceType.CurrencyGoldEmpire,    "IconGoldTicket"          },
        { PlayerResourceType.CurrencyPremium,       "IconCurrencyPremium00"   },
        { PlayerResourceType.CurrencyPrestigeA,     "SpriteBizbot"            },
        { PlayerResourceType.CurrencyPrestigeB,     "SpriteAstrobot"          },
        { PlayerResourceType.CurrencyPrestigeC,     "SpriteMonkeyBot"         },
        { PlayerResourceType.CurrencySoftA,         "IconSoftCurrency"        },
        { PlayerResourceType.CurrencySoftB,         "IconSoftCurrency01"      },
        { PlayerResourceType.CurrencySoftC,         "IconSoftCurrency02"      },
        { PlayerResourceType.IncomeMultiplierA,     "IconProfitMultiplier"    },
        { PlayerResourceType.IncomeMultiplierB,     "IconProfitMultiplier"    },
        { PlayerResourceType.IncomeMultiplierC,     "IconProfitMultiplier"    },
        { PlayerResourceType.TokenGachaBronze,      "IconFreeBronzeAdvisorToken" },
        { PlayerResourceType.TokenGachaSilver,      "IconFreeSilverAdvisorToken" },
        { PlayerResourceType.TokenGachaGold,        "IconFreeGoldAdvisorToken" },
        { PlayerResourceType.TokenPrestige,         "IconFreeBizbotToken"     },
        { PlayerResourceType.TokenProfitBoost,      "IconFreeProfitBoostToken" },
        { PlayerResourceType.TokenQuest,            "IconQuestToken"          },
    };

    //-------------------------------------------------------------------------
    // Designer properties.
    //-------------------------------------------------------------------------
    [SerializeField] private PlayerResourceType m_resource_type = PlayerResourceType.Invalid;
    [SerializeField] private WidgetIcon2D       m_icon          = null;
    /// <summary>
    /// Shown only while the resource is at its maximum; it is updated only on redraws made while no
    /// count is animating.
    /// </summary>
    [SerializeField] private GameObject         m_display_max   = null;

    [SerializeField] private UIPanel            m_panel_foreground   = null;
    /// <summary>
    /// Exposed through FlyoffDestination and FlyoffTextOrigin for fly-off effects; this class never
    /// reads either one itself.
    /// </summary>
    [SerializeField] private Transform          m_flyoff_destination = null;
    [SerializeField] private Transform          m_flyoff_text_origin = null;

    /// <summary>
    /// Enabled during an animated count only while FlyoffManager reports an active fly-off for this
    /// resource, and reset when the minimum impact time runs out.
    /// </summary>
    [SerializeField] private UITweener              m_impact_tween     = null;
    [SerializeField] private ParticleSystem[]       m_impact_particles = null;

    [SerializeField] private UILabel        m_label = null;

    /// <summary>
    /// Speed factor for the count. Each frame adds gap × m_frame_delta × Time.deltaTime, so the
    /// shown value closes a fixed fraction of the remaining gap per second.
    /// </summary>
    [SerializeField] private double         m_frame_delta           = 0.0;
    /// <summary>
    /// Minimum times that particles and the impact tween stay up; the remaining-time timers are
    /// reset to these values when a count starts.
    /// </summary>
    [SerializeField] private float          m_min_particle_time     = 0.0f;
    [SerializeField] private float          m_min_impact_time       = 0.0f;
    [SerializeField] private bool           m_show_resource_name    = false;
    /// <summary>
    /// m_trim_zeros only applies to amounts above 999999999. Awake and on_number_format_change
    /// overwrite m_precision for soft currencies.
    /// </summary>
    [SerializeField] private bool           m_trim_zeros            = true;
    [SerializeField] private int            m_precision             = 0;

    //-------------------------------------------------------------------------
    // Internal properties.
    //-------------------------------------------------------------------------
    private UIWidget[]          m_widgets           = null;     // parenting migration
    /// <summary>
    /// Filled on the first reparent and reused afterwards, so components added to children later
    /// are not included.
    /// </summary>
    private BoxCollider2D[]     m_colliders         = null;     // parenting migration
    /// <summary>
    /// Enabled state of each collider, indexed like m_colliders. It is captured by
    /// pull_to_foreground and written back by restore_parent.
    /// </summary>
    private bool[]              m_colliders_status  = null;     // parenting migration

    private Transform           m_transform         = null;     // parenting migration
    /// <summary>
    /// Parent recorded the first time the transform is cached, normally in Awake; restore_parent
    /// returns the widget here.
    /// </summary>
    private Transform           m_parent            = null;     // parenting migration

    /// <summary>
    /// Value currently drawn. It lags the manager's amount while the count coroutine runs.
    /// </summary>
    private double              m_display_value         = 0.0;

    private float               m_remaining_particle_time = 0.0f;
    private float               m_remaining_impact_time = 0.0f;

    /// <summary>
    /// Number of outstanding pause() calls, kept at zero or above. The count stays held until every
    /// pause is matched by an unpause.
    /// </summary>
    private int                 m_pause_requests        = 0;

    /// <summary>
    /// True while change_display_coroutine is easing the value. set_widgets then draws
    /// m_display_value instead of reading the manager, and a second coroutine exits at once.
    /// </summary>
    private bool                m_display_updating      = false;

    public bool             IsPaused
    {
        get { return (m_pause_requests > 0); }
    }

    // Exposed to particles for fly off effect.
    public PlayerResourceType   PlayerResourceType  { get { return m_resource_type; } }
    public Transform            FlyoffDestination   { get { return m_flyoff_destination; } }
    public Transform            FlyoffTextOrigin    { get { return m_flyoff_text_origin; } }
    public bool                 IsDisplayUpdating   { get { return m_display_updating; } }

    // Exposed for particles and parenting migration.
    public bool                 IsPulledToForeground
    {
        // Needs m_transform, which Awake sets, and a non-null foreground panel.
        get { return (m_transform.parent == m_panel_foreground.transform); }
    }

    public bool                 IsNameShowing
    {
        get { return m_show_resource_name; }
        set
        {
            if (value == m_show_resource_name)
            {
                return;
            }

            m_show_resource_name = value;
            // Redraws so the name suffix appears or disappears right away.
            set_widgets();
        }
    }

    public void     pause(float pull_delay = -1.0f)
    {
        m_pause_requests = Mathf.Max(0, m_pause_requests + 1);

        // Only a positive delay schedules the pull; the default of -1 pauses without reparenting.
        if (pull_delay > 0.0f)
        {
            GameHelper.wait_to_call(  // parenting migration
                this,
                delegate { pull_to_foreground(); },
                pull_delay,
                false);
        }
    }

    public void     unpause()
    {
        // Releases one pause request. The count resumes only once the counter is back at zero.
        m_pause_requests = Mathf.Max(0, m_pause_requests - 1);
        if (m_colliders == null)  // parenting migration
        {
            return;
        }
    }

    /// <summary>
    /// Parenting migration.  Assumes that no widgets are to be moved outside of their panel.
    /// </summary>
    public void     pull_to_foreground(bool disable_collision = false)
    {
        // Caches the transform and its current parent if Awake has not done it yet.
        if (m_transform == null)
        {
            m_transform = transform;
            m_parent = m_transform.parent;
        }

        // The null test has to come first, because IsPulledToForeground reads the panel's
        // transform.
        if (m_panel_foreground == null || IsPulledToForeground)
        {
            return;
        }

        // Parent migration.
        m_transform.parent = m_panel_foreground.transform;
        // Moves the whole hierarchy onto the panel's layer so it matches the panel it now sits
        // under.
        NGUITools.SetLayer(this.gameObject, m_panel_foreground.gameObject.layer);

        // NGUI specific depth notification for parenting change.
        if (m_widgets == null)
        {
            // Passing true includes widgets on inactive children.
            m_widgets = GetComponentsInChildren<UIWidget>(true);
        }

        for (int i = 0, imax = m_widgets.Length; i < imax; ++i)
        {
            m_widgets[i].ParentHasChanged();
        }

        // Disable colliders for clicks.
        if (m_colliders == null)
        {
            m_colliders = GetComponentsInChildren<BoxCollider2D>(true);
            m_colliders_status = new bool[m_colliders.Length];
        }

        for (int i = 0; i < m_colliders.Length; ++i)
        {
            // States are recorded before any collider is disabled. restore_parent therefore puts
            // back what was enabled at pull time, even when disable_collision is false.
            m_colliders_status[i] = m_colliders[i].enabled;
            if (disable_collision)
            {
                m_colliders[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Restore parenting, return back its parent.  Re-enable collision components if they were disabled.
    /// </summary>
    public void     restore_parent()
    {
        if (m_transform == null)
        {
            m_transform = transform;
            m_parent = m_transform.parent;
        }

        // When the widget is already under its original parent there is nothing to undo, and the
        // colliders are left as they are.
        if (m_transform.parent == m_parent)
        {
            return;
        }

        // Reset gameobject parenting, layer, and NGUI depth listener.
        m_transform.parent = m_parent;
        // Takes the layer from the original parent, undoing the layer change made by
        // pull_to_foreground.
        NGUITools.SetLayer(this.gameObject, m_parent.gameObject.layer);
        if (m_widgets == null)      // parenting migration
        {
            m_widgets = GetComponentsInChildren<UIWidget>(true);
        }
        for (int i = 0, imax = m_widgets.Length; i < imax; ++i)
        {
            m_widgets[i].ParentHasChanged();
        }

        // Resets colliders.
        if (m_colliders == null || (m_colliders_status == null))
        {
            return;
        }

        for (int i = 0; i < m_colliders.Length; ++i)
        {
            m_colliders[i].enabled = m_colliders_status[i];
        }
    }

    public void     change_player_resource_type(PlayerResourceType player_resource_type)
    {
        // Stops any running count so the new type starts clean. The particles, flag and tween are
        // then reset for the same reason.
        StopAllCoroutines();

        NGUITools.SetActive(m_impact_particles, false);
        m_display_updating = false;
        if (m_impact_tween != null)
        {
            m_impact_tween.ResetToBeginning();
            m_impact_tween.enabled = false;
        }

        // Only the shown type changes; the event subscription Awake made for the earlier type
        // stays in place.
        m_resource_type = player_resource_type;

        if (m_icon != null)
        {
            string sprite_name;
            // Types missing from SPRITE_NAMES keep the icon's current sprite.
            if (SPRITE_NAMES.TryGetValue(player_resource_type, out sprite_name))
            {
                m_icon.change_sprite(sprite_name, null);
            }
        }
        // Redraws at once with the new type's amount.
        refresh();
    }

    public void     refresh()
    {
        // Invalid shows 0 without asking the manager.
        double amount = (m_resource_type != PlayerResourceType.Invalid) ?
                PlayerResourceManager.get_amount(m_resource_type) :
                0.0;
        update_display(amount, true);
    }

    //-------------------------------------------------------------------------
    // Setters.
    //-------------------------------------------------------------------------
    protected virtual void  set_widgets()
    {
        double amount = 0.0;
        // While a count animates, the eased value is drawn; otherwise the live amount is read
        // directly.
        if (m_display_updating)
        {
            amount = m_display_value;

            if (m_impact_tween != null)
            {
                m_impact_tween.enabled = FlyoffManager.is_any_active(m_resource_type);
            }

            // The equality with m_min_particle_time holds only before the first decrement below.
            // Particles can therefore start only on the first animated redraw, and only when the
            // count is rising and they are not already showing.
            if (m_impact_particles.Length > 0 && m_remaining_particle_time == m_min_particle_time && PlayerResourceManager.get_amount(m_resource_type) > m_display_value && !m_impact_particles[0].gameObject.activeSelf)
            {
                NGUITools.SetActive(m_impact_particles, true);
            }

            // These timers are also decremented by the coroutine's tail loop once counting ends.
            m_remaining_particle_time -= Time.deltaTime;
            m_remaining_impact_time -= Time.deltaTime;
        }
		else
		{
			amount = (m_resource_type != PlayerResourceType.Invalid) ?
				PlayerResourceManager.get_amount(m_resource_type) :
				0.0;

			if (m_display_max != null)
			{
				NGUITools.SetActive(m_display_max, PlayerResourceManager.is_amount_maxed(m_resource_type));
			}
		}

        if (m_label == null)
        {
            return;
        }

        string amount_str = null;
        // Above 999999999 the raw value is formatted with the designer's trimming. Below that the
        // value is floored first and zeros are always trimmed, so 1234.9 is formatted as 1234.
        if (amount > 999999999)
        {
            amount_str = StringDefinitions.double_to_string(amount, m_precision, m_trim_zeros);
        }
        else
        {
            amount_str = StringDefinitions.double_to_string(System.Math.Floor(amount), m_precision, true);
        }

        // Each soft currency gets its own prefix symbol and income multipliers get an x suffix,
        // such as "3x". Other types show their plural name only when IsNameShowing is on.
        if (m_resource_type == PlayerResourceType.CurrencySoftA)
        {
            UIHelper.set_value(m_label, string.Format("${0}", amount_str));
        }
        else if (m_resource_type == PlayerResourceType.CurrencySoftB)
        {
            UIHelper.set_value(m_label, string.Format("§{0}", amount_str));
        }
        else if (m_resource_type == PlayerResourceType.CurrencySoftC)
        {
            UIHelper.set_value(m_label, string.Format("฿{0}", amount_str));
        }
        else if (PlayerResourceManager.is_income_multiplier(m_resource_type) == true)
        {
            UIHelper.set_value(m_label, string.Format("{0}x", amount_str));
        }
        else if (m_show_resource_name)
        {
            UIHelper.set_value(m_label, string.Format("{0} {1}", amount_str, StringDefinitions.build_plurality(m_resource_type, amount)));
        }
		else
		{
			UIHelper.set_value(m_label, amount_str);
		}
    }

    //-------------------------------------------------------------------------
    // Private methods.
    //-------------------------------------------------------------------------
    private void update_display(double amount, bool immediate)
    {
        // An immediate redraw uses the passed amount and skips the animation. The animated path
        // starts the coroutine, which reads its target from PlayerResourceManager every frame.
        if (immediate)
        {
            m_display_value = amount;
            set_widgets();
            return;
        }

        StartCoroutine(change_display_coroutine());
    }

    private IEnumerator change_display_coroutine()
    {
        // Only one count runs at a time. A change that arrives during a running count is still
        // picked up, because the loop re-reads the target each frame.
        if (m_display_updating == true)
        {
            yield break;
        }

        m_display_updating = true;
        m_remaining_impact_time = m_min_impact_time;
        m_remaining_particle_time = m_min_particle_time;
        // Waits one frame before stepping.
        yield return null;

        while (m_display_updating == true)
        {
            yield return null;

            // While paused the loop only waits, leaving the shown value where it is.
            if (IsPaused)
            {
                continue;
            }

            double display_value_target = PlayerResourceManager.get_amount(m_resource_type);
            double delta = display_value_target - m_display_value;
            // Worked example with target 100, shown 90, m_frame_delta 5 and deltaTime 0.02: the
            // gap of 10 adds 10×5×0.02 = 1, so 91 is shown. A gap of 0.05 is raised to 0.2, which
            // gives a step of 0.02.
            delta = (System.Math.Max(REQUIRED_DELTA, System.Math.Abs(delta)) * System.Math.Sign(delta));

            m_display_value += (delta * m_frame_delta) * Time.deltaTime;

            // Check if remaining small fraction.
            if (System.Math.Abs(delta) <= 0.01)
            {
                m_display_updating = false;
            }
            else if (delta < 0.0 && m_display_value < display_value_target)
            {
                m_display_updating = false;
            }
            else if (delta > 0.0 && m_display_value > display_value_target)
            {
                m_display_updating = false;
            }

            if (m_display_updating == false)
            {
                // Snaps to the exact target on finish, so an overshoot or leftover fraction is
                // never drawn.
                m_display_value = display_value_target;
            }

            set_widgets();
        }

        // Impact visuals allowed to play out.
        do
        {
            m_remaining_particle_time -= Time.deltaTime;
            if (m_remaining_particle_time <= 0.0f)
            {
                NGUITools.SetActive(m_impact_particles, false);
            }

            m_remaining_impact_time -= Time.deltaTime;
            if (m_remaining_impact_time <= 0.0f && m_impact_tween != null && m_impact_tween.enabled == true)
            {
                m_impact_tween.ResetToBeginning();
                m_impact_tween.enabled = false;
            }

            yield return null;
        }
        while (m_remaining_particle_time > 0.0f || m_remaining_impact_time > 0.0f);
    }

    //-------------------------------------------------------------------------
    // Callbacks.
    //-------------------------------------------------------------------------
    private void    on_player_resource_changed_listener(double amount, double delta, PlayerResourceSource source)
    {
        // Ignore all changes when deactivated, will update set sprite on activation.
        if (this.gameObject.activeInHierarchy == false)
        {
            return;
        }

        // Soft currencies redraw at once, and every other type animates toward the new amount.
        update_display(amount, PlayerResourceManager.is_currency_soft(m_resource_type));

        // Changes from cloud save resolution update the number but never pause.
        if (source == PlayerResourceSource.CloudSaveResolution)
        {
            return;
        }

        // Pause gameplay when incentivized.
        if (IsPaused == false && PlayerResourceManager.is_incentivized(source))
        {
            // Adds a single pause request, and only when none is outstanding. The count then stays
            // held until a matching unpause.
            pause();
        }
    }

    private void    on_player_resource_changed_listener(PlayerResource player_resource, double delta, PlayerResourceSource source)
    {
        // Forwards the resource's current amount to the amount-based overload.
        on_player_resource_changed_listener(player_resource.Amount, delta, source);
    }

    /// <summary>
    /// Refresh the displayed amount once the game state has been loaded.
    /// </summary>
    private void    on_load_game_state_finished_listener(bool success)
    {
        refresh();
    }

    private void    on_number_format_change()
    {
        if (PlayerResourceManager.is_currency_soft(m_resource_type))
        {
            // Soft currencies get precision 5 in Scientific or AA format and 2 otherwise, the same
            // rule Awake applies.
            m_precision = (UIManager.NumberFormat == NumberFormat.Scientific || UIManager.NumberFormat == NumberFormat.AA) ? 5 : 2;
        }
        refresh();
    }

    //-------------------------------------------------------------------------
    // MonoBehavior methods.
    //-------------------------------------------------------------------------
    protected virtual void  OnEnable()
    {
        if (PlayerResourceManager.is_currency_festival(m_resource_type))
        {
            // Festival widgets switch to whichever festival currency is active. This also resets
            // the visuals and redraws.
            change_player_resource_type(FestivalManager.ActiveCurrencyFestival);
        }

        // Clears the updating flag and impact visuals so the widget always starts enabled in a
        // still state.
        NGUITools.SetActive(m_impact_particles, false);
        m_display_updating = false;
        if (m_impact_tween != null)
        {
            m_impact_tween.ResetToBeginning();
            m_impact_tween.enabled = false;
        }

        double amount =
            (m_resource_type != PlayerResourceType.Invalid) ?
            PlayerResourceManager.get_amount(m_resource_type) :
            0.0;
        // Redraws immediately, because changes were ignored while the object was inactive.
        update_display(amount, true);
    }

    protected virtual void  Awake()
    {
        // Parenting migration.
        if (m_transform == null)
        {
            m_transform = transform;
            m_parent = m_transform.parent;
        }

        if (PlayerResourceManager.is_currency_soft(m_resource_type))
        {
            m_precision = (UIManager.NumberFormat == NumberFormat.Scientific || UIManager.NumberFormat == NumberFormat.AA) ? 5 : 2;
        }

        // Exactly one resource event is subscribed, chosen by testing the groups in this order, so
        // a type matching several groups takes the first. The choice uses the type set in the
        // designer. Types outside every group and the switch, such as Invalid, only get the load
        // event.
        if (PlayerResourceManager.is_currency_festival(m_resource_type))
        {
            // Subscribe to player resource changes.
            PlayerResource.on_currency_festival_changed_event += on_player_resource_changed_listener;
        }
        else if (PlayerResourceManager.is_currency_prestige(m_resource_type))
        {
            // Subscribe to player resource changes.
            PlayerResource.on_currency_prestige_changed_event += on_player_resource_changed_listener;
        }
        else if (PlayerResourceManager.is_currency_soft(m_resource_type))
        {
            // Subscribe to player resource changes.
            PlayerResource.on_currency_soft_changed_event += on_player_resource_changed_listener;
        }
        else if (PlayerResourceManager.is_income_multiplier(m_resource_type))
        {
            // Subscribe to player resource changes.
            PlayerResource.on_income_multiplier_changed_event += on_player_resource_changed_listener;
        }
        else if (PlayerResourceManager.is_token(m_resource_type))
        {
            PlayerResource.on_token_changed_event += on_player_resource_changed_listener;
        }
        else
        {
            switch (m_resource_type)
            {
                case PlayerResourceType.CurrencyGoldEmpire:
                    PlayerResource.on_currency_gold_empire_changed_event += on_player_resource_changed_listener;
                    break;
                case PlayerResourceType.CurrencyPremium:
                    PlayerResource.on_currency_premium_changed_event += on_player_resource_changed_listener;
                    break;
                case PlayerResourceType.CrateKey:
                    PlayerResource.on_crate_key_changed_event += on_player_resource_changed_listener;
                    break;
            }
        }

        // Every widget refreshes once the game state finishes loading, whatever its type.
        SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;
    }
}
