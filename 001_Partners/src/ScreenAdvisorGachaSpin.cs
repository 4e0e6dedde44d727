/*
 * Runs an advisor gacha wheel. It builds a long strip of advisors with the winner fixed at slot 3,
 * then scrolls the strip along an eased curve until it stops. Next it reveals the winner and
 * offers a paid spin again. Control passes in a chain: on_show_start or a purchase calls
 * spin_gacha, which refills the strip and runs the prep, spin, idle and reveal coroutines in turn,
 * ending in show_spin_again. A shared GachaState holds the tier, winner, neighbours, spin count
 * and the user's choice, and is passed to the static events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenAdvisorGachaSpin : ScreenScrollable
{
    [SerializeField] private WidgetProductAdvisorGachaSpin m_widget_product;
    [SerializeField] private WidgetAdvisorReveal m_widget_advisor_reveal;
    [SerializeField] private Animation m_animation_stars;
    [SerializeField] private AnimationClip m_animation_clip_duplicate;
    [SerializeField] private AnimationClip m_animation_clip_level_up;
    [SerializeField] private AnimationClip m_animation_clip_level_up_max;
    [SerializeField] private AnimationClip m_animation_clip_new;
    [SerializeField] private AnimationClip m_animation_clip_open;
    [SerializeField] private AnimationClip m_animation_clip_prep;
    [SerializeField] private AnimationClip[] m_animation_clip_stars;
    [SerializeField] private UILabel m_label_status;
    [SerializeField] private UIPanel m_reveal_panel;
    [SerializeField] private UIButton m_button_dismiss;
    [SerializeField] private UIButton m_button_repeat_spin;
    [SerializeField] private Transform m_transform_advisor_stats;
    [SerializeField] private Transform m_transform_flyoff_origin;
    [SerializeField] private GameObject m_overlay;
    [SerializeField] private GameObject m_display_collected;
    [SerializeField] private GameObject m_display_interaction;
    [SerializeField] private GameObject m_display_spin_again;
    [SerializeField] private GameObject[] m_display_frame;
    [SerializeField] private GameObject[] m_display_center_indicator;
    [SerializeField] private UITweener[] m_tweens_collected;
    [SerializeField] private UITweener[] m_tweens_idle;
    [SerializeField] private UITweener[] m_tweens_spin_again;
    [SerializeField] private float m_widget_tween_delay;
    [SerializeField] private float m_idle_seconds_interaction;
    [SerializeField] private float m_idle_seconds_reveal;
    [SerializeField] private AnimationCurve m_animation_curve;
    /// <summary>
    /// Largest random overshoot or undershoot of the final stop, as a fraction of one cell height;
    /// m_final_offset_exponent biases how that random amount is drawn.
    /// </summary>
    [SerializeField, Range(0.01f, 0.45f)] private float m_final_offset_percent;
    [SerializeField, Range(0.001f, 0.25f)] private float m_spin_speed = 1f;
    [SerializeField, Range(0.01f, 2f)] private float m_final_offset_exponent;
    /// <summary>
    /// Length of the strip built by fetch_data. The prep snaps to index Length - 10 and the spin
    /// travels Length - 10 cells, so the range keeps that count positive.
    /// </summary>
    [SerializeField, Range(20f, 80f)] private int m_desired_array_count;
    private ProductAdvisorGachaSpin m_product;
    private WidgetScrollableAdvisor m_final_scrollable_widget;
    /// <summary>
    /// Strip of advisors in scroll order, rebuilt on every spin, with the winner at FINAL_INDEX.
    /// </summary>
    private AdvisorBase[] m_gacha_advisors;
    private Animation m_animation;
    private GachaState m_state;
    /// <summary>
    /// Largest TweenPosition delay seen so far. It is kept across spins because the reveal sets the
    /// tween's own delay to zero after reading it.
    /// </summary>
    private float m_final_tween_delay;
    /// <summary>
    /// Index into m_scrollable_base.Widgets of the widget showing the winner, set by
    /// gacha_idle_coroutine.
    /// </summary>
    private int m_final_widget_index;
    /// <summary>
    /// Slot in m_gacha_advisors where fetch_data places the winner.
    /// </summary>
    private const int FINAL_INDEX = 3;
    private const int FINAL_WIDGET_INDEX = 4;
    private const int NUM_VISIBLE_WIDGETS = 5;
    /// <summary>
    /// Local position of the winner widget inside the grid, saved before it is moved to the reveal
    /// panel and restored by spin_gacha.
    /// </summary>
    private Vector3 m_widget_position = Vector3.zero;

    /// <summary>
    /// Session state, created in on_show_start and cleared in on_dismiss_start. SpinCount grows
    /// across spin-again rounds. NeigborA and NeigborB are slots 2 and 4, on either side of the
    /// winner.
    /// </summary>
    public class GachaState
    {
        public TierType TierType;
        public AdvisorBase NeigborA;
        public AdvisorBase NeigborB;
        public AdvisorBase Winner;
        public int SpinCount;
        public bool SpinAgain;
        /// <summary>
        /// Stays Invalid until send_user_choice_event checks the product price.
        /// </summary>
        public PriceStatus PriceStatus = PriceStatus.Invalid;
    }
    public static event System.Action<GachaState> on_advisor_reveal_event;
    public static event System.Action<GachaState> on_gacha_user_choice_event;
    public static event System.Action on_show_spin_again_event;
    /// <summary>
    /// Only valid from the point gacha_idle_coroutine finds the winner widget until the next
    /// spin_gacha, which sets the field back to null.
    /// </summary>
    public Transform TransformAdvisorPortrait
    {
        get
        {
            return m_final_scrollable_widget.transform;
        }
    }
    public Transform TransformAdvisorStats
    {
        get
        {
            return m_transform_advisor_stats;
        }
    }
    public Transform TransformButtonDismiss
    {
        get
        {
            return m_button_dismiss.transform;
        }
    }

    /// <summary>
    /// Returns false until the spin-again panel is active, so a back press during the spin or
    /// reveal is not passed to the base screen.
    /// </summary>
    public override bool navigate_backwards()
    {
        if (!m_display_spin_again.activeInHierarchy)
        {
            return false;
        }
        return base.navigate_backwards();
    }
    public void anim_event_play_stars()
    {
        if (m_animation_stars == null)
        {
            return;
        }
        // The winner's rarity, cast to int, picks the star clip. An out-of-range index or a
        // missing clip plays nothing.
        int index = (int)m_gacha_advisors[ScreenAdvisorGachaSpin.FINAL_INDEX].Rarity;
        if (m_animation_clip_stars.is_index_valid(index))
        {
            if (m_animation_clip_stars[index] != null)
            {
                m_animation_stars.Play(m_animation_clip_stars[index].name);
            }
        }
    }
    /// <summary>
    /// Offset is relative to the winner widget, e.g. -1 or 1 for its neighbours. Targets outside
    /// the widget array are ignored.
    /// </summary>
    public void anim_event_show_body(int offset)
    {
        if (!m_scrollable_base.Widgets.is_index_valid(m_final_widget_index + offset))
        {
            return;
        }
        WidgetScrollableAdvisor widget = m_scrollable_base.Widgets[m_final_widget_index + offset] as WidgetScrollableAdvisor;
        if (widget != null)
        {
            widget.show_portrait_body(true);
        }
    }
    public void anim_event_increment_passive_bonus()
    {
        m_widget_advisor_reveal.increment_passive_bonus();
    }
    public void anim_event_increment_perk(int index)
    {
        m_widget_advisor_reveal.increment_perk_value(index);
    }
    public void anim_event_increment_xp_bar()
    {
        m_widget_advisor_reveal.increment_xp_bar();
    }
    public void anim_event_increment_xp_label()
    {
        m_widget_advisor_reveal.increment_xp_label();
    }
    /// <summary>
    /// Idle tweens are playing only while the winner waits to be revealed. Resetting them ends the
    /// idle loop, and the check stops a second click or the auto-reveal from starting a second
    /// reveal.
    /// </summary>
    public void on_reveal_click()
    {
        if (UIHelper.is_any_playing(m_tweens_idle))
        {
            UIHelper.reset(m_tweens_idle);
            StartCoroutine(gacha_reveal_coroutine());
        }
    }
    /// <summary>
    /// The Conditional attributes remove calls unless DEBUG or UNITY_EDITOR is defined. The price
    /// is granted first so finalize_purchase can charge it. The choice is recorded before the
    /// purchase because on_purchased_listener only respins when SpinAgain is set.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_repeat_spin()
    {
        PlayerResourceManager.add_amount(m_product.Price, PlayerResourceSource.DebugMenu);
        send_user_choice_event(true);
        m_product.finalize_purchase(ProductSource.Gacha, false);
    }
    public void on_dismiss_click()
    {
        send_user_choice_event(false);
        // The collected animation plays fully before dismiss runs.
        show_collected(dismiss);
    }
    public void on_purchase_click()
    {
        // SpinAgain is set before the purchase so on_purchased_listener starts the next spin when
        // the purchase completes.
        send_user_choice_event(true);
        m_widget_product.on_purchase_click();
    }

    protected override void on_show_start()
    {
        base.on_show_start();
        UIManager.HUDBottom.dismiss();
        // One frame and one center indicator per tier, indexed by TierType's int value; only the
        // current tier's pair is shown.
        for (int i = 0; i < 3; i++)
        {
            bool isEnabled = i == (int)AdvisorManager.Gacha.CurrentTierType;
            NGUITools.SetActive(m_display_frame[i], isEnabled);
            NGUITools.SetActive(m_display_center_indicator[i], isEnabled);
        }
        // When the screen is shown again with the same winner selected, the existing result is
        // kept and nothing spins.
        if (m_state != null && m_state.Winner == AdvisorManager.Gacha.SelectedAdvisor)
        {
            return;
        }
        // Covers a spin-again purchase that completed while the screen was hidden, which
        // on_purchased_listener ignores because IsShowing is false.
        if (m_state != null && m_state.SpinAgain)
        {
            show_collected(spin_gacha);
            return;
        }
        // Fresh session: the animation rewinds to the start of the open clip and all result panels
        // are hidden. The repeat-spin button appears only in debug builds.
        m_state = new GachaState();
        UIHelper.reset(m_animation, m_animation_clip_open.name);
        NGUITools.SetActive(m_button_repeat_spin, DebugManager.IsDebugBuild);
        NGUITools.SetActive(m_display_collected, false);
        NGUITools.SetActive(m_display_interaction, false);
        NGUITools.SetActive(m_display_spin_again, false);
        NGUITools.SetActive(m_widget_advisor_reveal, false);
        NGUITools.SetActiveChildren(m_animation_stars.gameObject, false);
        spin_gacha();
    }
    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        UIManager.HUDBottom.show();
        // Clearing the strip and state makes the next show start a new session. Portraits
        // preloaded in fetch_data are unloaded unless the advisor is unlocked and active.
        m_gacha_advisors = null;
        m_state = null;
        for (int i = 0; i < m_scrollable_base.Data.Length; i++)
        {
            AdvisorBase advisor = m_scrollable_base.Data[i] as AdvisorBase;
            if (!advisor.IsUnlocked || !AdvisorManager.is_active(advisor))
            {
                ResourceManager.unload(advisor.PortraitID);
            }
        }
    }
    protected override void add_listeners()
    {
        base.add_listeners();
        ProductBase.on_purchased_event += on_purchased_listener;
    }
    /// <summary>
    /// Fills the strip so that adjacent slots tend to differ in rarity and no advisor repeats
    /// within a group of source.Length slots. The winner is set directly at FINAL_INDEX and is
    /// never counted.
    /// </summary>
    protected override ISortable[] fetch_data()
    {
        int index = -1;
        // index receives the winner's position in source before any shuffling.
        AdvisorBase[] source = AdvisorManager.Gacha.get_gacha_advisors(out index);
        for (int j = 0; j < source.Length; j++)
        {
            ResourceManager.preload<AdvisorPortrait>(source[j].PortraitID);
        }
        m_desired_array_count = Mathf.Max(ScreenAdvisorGachaSpin.FINAL_INDEX, m_desired_array_count);
        m_gacha_advisors = new AdvisorBase[m_desired_array_count];
        // The winner is read before the shuffle, because shuffle reorders source.
        m_gacha_advisors[ScreenAdvisorGachaSpin.FINAL_INDEX] = source[index];
        source.shuffle();
        // counters[k] counts uses of source[k]. A candidate is eligible while its counter is below
        // groupCount, which rises at every multiple of source.Length. With 6 advisors, slots 0–5
        // form group 1 and slots 6–11 form group 2.
        int[] counters = new int[source.Length];
        // Trace: at i = 0, 1 and 2 the offset is 3, 2 and 1, so i + offset is always 3 and the
        // first three slots compare against the winner. From i = 4 the offset is -1, so each slot
        // compares against the slot before it.
        int offset = ScreenAdvisorGachaSpin.FINAL_INDEX;
        int groupCount = 0;
        for (int i = 0; i < m_gacha_advisors.Length; i++)
        {
            if (i == ScreenAdvisorGachaSpin.FINAL_INDEX)
            {
                offset = -1;
                continue;
            }
            if (i % counters.Length == 0)
            {
                groupCount++;
            }
            AdvisorBase current = m_gacha_advisors[i + offset];
            // A random scan direction keeps ties from always favouring the front of the shuffled
            // list.
            bool isIncreasing = UnityEngine.Random.value > 0.5f;
            for (int k = isIncreasing ? 0 : source.Length - 1; isIncreasing ? k < source.Length : k >= 0 ; k += isIncreasing ? 1 : -1)
            {
                AdvisorBase candidate = source[k];
                if (candidate == current || counters[k] == groupCount)
                {
                    continue;
                }
                // First choice: an eligible advisor whose rarity differs from the compared one, or
                // any eligible advisor when nothing is being compared.
                if (current == null || candidate.Rarity != current.Rarity)
                {
                    m_gacha_advisors[i] = candidate;
                    counters[k]++;
                    break;
                }
            }
            // Fallback when every eligible candidate shares the rarity: take any advisor still
            // unused in this group that differs from both neighbours. Slot i + 1 is only filled
            // when it is the winner slot.
            if (m_gacha_advisors[i] == null)
            {
                for (int l = 0; l < source.Length; l++)
                {
                    AdvisorBase candidate = source[l];
                    if (candidate == null || counters[l] == groupCount)
                    {
                        continue;
                    }
                    if (i > 0 && candidate == m_gacha_advisors[i - 1])
                    {
                        continue;
                    }
                    if (i < m_gacha_advisors.Length - 1 && candidate == m_gacha_advisors[i + 1])
                    {
                        continue;
                    }
                    m_gacha_advisors[i] = candidate;
                    counters[l]++;
                    break;
                }
            }
            if (i < ScreenAdvisorGachaSpin.FINAL_INDEX)
            {
                offset--;
            }
        }
        return m_gacha_advisors;
    }
    private void spin_gacha()
    {
        // Undoes the reparent from the idle stage, returning the winner widget to the grid at its
        // saved position and unit scale before the rebuild.
        if (m_final_scrollable_widget != null)
        {
            m_final_scrollable_widget.reparent(m_scrollable_base.GridTransform, false);
            m_final_scrollable_widget.transform.localPosition = m_widget_position;
            m_final_scrollable_widget.transform.localScale = Vector3.one;
            m_final_scrollable_widget = null;
        }
        populate();
        m_state.TierType = AdvisorManager.Gacha.CurrentTierType;
        // Read after populate, because populate calls fetch_data, which replaces m_gacha_advisors.
        m_state.NeigborA = m_gacha_advisors[2];
        m_state.NeigborB = m_gacha_advisors[4];
        m_state.Winner = m_gacha_advisors[ScreenAdvisorGachaSpin.FINAL_INDEX];
        // SpinCount is 1 on the first spin; gacha_prep_coroutine uses this to play the open clip
        // only then.
        m_state.SpinCount++;
        StartCoroutine(gacha_prep_coroutine());
    }
    private void populate()
    {
        m_scrollable_base.rebuild(fetch_data());
        for (int i = 0; i < m_scrollable_base.Widgets.Length; i++)
        {
            WidgetScrollableAdvisor widget = m_scrollable_base.Widgets[i] as WidgetScrollableAdvisor;
            if (widget != null)
            {
                widget.show_portrait_body(false);
            }
        }
    }

    private void show_spin_again()
    {
        disable_input(this);

        // Tier of the spin-again product: Bronze falls back to Silver without a bronze token,
        // Silver and Gold keep their tier either way, and any other tier gets Silver.
        TierType tierType = TierType.Silver;
        switch (AdvisorManager.Gacha.CurrentTierType)
        {
            case TierType.Bronze:
                tierType = PlayerResourceManager.has_amount(PlayerResourceType.TokenGachaBronze, 1) ? TierType.Bronze : TierType.Silver;
                break;
            case TierType.Silver:
                tierType = PlayerResourceManager.has_amount(PlayerResourceType.TokenGachaSilver, 1) ? TierType.Silver : TierType.Silver;
                break;
            case TierType.Gold:
                tierType = PlayerResourceManager.has_amount(PlayerResourceType.TokenGachaGold, 1) ? TierType.Gold : TierType.Gold;
                break;
        }
        ProductAdvisorGachaSpin[] products = ProductManager.ProductsAdvisorGachaSpin;
        // Array.Find returns null when no product matches the tier.
        m_product = System.Array.Find<ProductAdvisorGachaSpin>(products, (ProductAdvisorGachaSpin x) => { return x.TierType == tierType; } );

        m_widget_product.populate(m_product);
        NGUITools.SetActive(m_display_spin_again, true);
        // Input stays disabled until the spin-again tweens finish, then show_spin_again_complete
        // re-enables it.
        UITweener tween = m_tweens_spin_again.play(true);
        float duration = tween.get_duration(true);
        this.wait_to_call(show_spin_again_complete, duration);
    }
    private void show_spin_again_complete()
    {
        enable_input(this);
        m_widget_product.refresh();
        if (ScreenAdvisorGachaSpin.on_show_spin_again_event != null)
        {
            ScreenAdvisorGachaSpin.on_show_spin_again_event();
        }
    }
    /// <summary>
    /// callback (dismiss or spin_gacha) runs when the collected tweens finish, at the same moment
    /// input returns.
    /// </summary>
    private void show_collected(System.Action callback)
    {
        disable_input(this);
        m_tweens_spin_again.play(false, false);
        NGUITools.SetActive(m_widget_advisor_reveal, false);
        NGUITools.SetActive(m_display_collected, true);
        SoundManager.play_sound(SoundType.UIAdvisorCollectedSlam);
        UITweener tween = m_tweens_collected.play(true);
        float duration = tween.get_duration(true);
        this.wait_to_call(() => enable_input(this), duration);
        this.wait_to_call(callback, duration);
    }
    private void send_user_choice_event(bool spin_again)
    {
        m_state.SpinAgain = spin_again;
        // Relies on m_product having been set by show_spin_again. Affordability is judged at the
        // moment of the choice.
        m_state.PriceStatus = PlayerResourceManager.has_amount(m_product.Price) ? PriceStatus.Affordable : PriceStatus.NotAffordable;
        if (ScreenAdvisorGachaSpin.on_gacha_user_choice_event != null)
        {
            ScreenAdvisorGachaSpin.on_gacha_user_choice_event(m_state);
        }
    }
    private IEnumerator gacha_prep_coroutine()
    {
        // The overlay and a zero x scale hide the grid while the rebuilt widgets are populated and
        // snapped.
        NGUITools.SetActive(m_overlay, true);
        m_scrollable_base.GridTransform.localScale = new Vector3(0, 1, 1);
        yield return null;
        m_widget_advisor_reveal.populate(m_state.Winner);
        NGUITools.SetActive(m_display_collected, false);
        NGUITools.SetActive(m_display_spin_again, false);
        NGUITools.SetActive(m_widget_advisor_reveal, false);
        NGUITools.SetActiveChildren(m_animation_stars.gameObject, false);
        // The strip starts at index Length - 10, and gacha_spin_coroutine then travels the same
        // number of cells.
        yield return m_scrollable_base.snap_to_index(m_gacha_advisors.Length - 10);
        yield return null;
        if (m_state.SpinCount <= 1)
        {
            m_animation.Play(m_animation_clip_open.name);
            yield return new WaitForSeconds(m_animation_clip_open.length);
        }
        float delay = 0f;
        // The pop-in cascades from the last widget to the first. With 5 widgets and a delay of
        // 0.1, the tweens start at 0, 0.1 … 0.4 and delay ends at 0.5, which is waited before the
        // spin.
        for (int i = m_scrollable_base.Widgets.Length - 1; i >= 0; i--)
        {
            WidgetScrollableAdvisor widget = m_scrollable_base.Widgets[i] as WidgetScrollableAdvisor;
            widget.play_show_tweens(delay);
            SoundManager.play_sound(SoundType.UIAdvisorWheelPop, delay);
            delay += m_widget_tween_delay;
        }
        yield return null;
        m_scrollable_base.GridTransform.localScale = Vector3.one;
        NGUITools.SetActive(m_overlay, false);
        yield return new WaitForSeconds(delay);
        yield return StartCoroutine(gacha_spin_coroutine());
    }
    private IEnumerator gacha_spin_coroutine()
    {
        float t = 0f;
        float y_current = 0f;
        float cell_height = m_scrollable_base.CellHeight;
        float total_distance = cell_height * (m_gacha_advisors.Length - 10);
        // Example: 40 slots and a cell height of 100 give 3000, plus or minus a biased random
        // value up to 100 × m_final_offset_percent. The percent is capped at 0.45, so the stop
        // shifts by less than half a cell.
        total_distance += MathHelperTycoon.random_biased_lerp(0f, cell_height * m_final_offset_percent, m_final_offset_exponent) * (UnityEngine.Random.value < 0.5f ? 1f : -1f);
        WidgetScrollable closest_widget = null;
        while (y_current < total_distance)
        {
            // dy is the gap between the curve's target and the distance already covered. It is
            // clamped to half a cell, so no single frame moves the strip further than that. t
            // advances by m_spin_speed per second.
            float dy = (total_distance * m_animation_curve.Evaluate(t)) - y_current;
            dy = Mathf.Clamp(dy, -cell_height * 0.5f, cell_height * 0.5f);
            t = Mathf.Clamp01(t + m_spin_speed * Time.deltaTime);
            y_current += dy;
            // Ends the spin early if the scroll view refuses the move.
            if (!m_scrollable_base.move_scroll_view_transform(-dy, true, true))
            {
                break;
            }
            // Beeps each time a different widget becomes the closest.
            if (closest_widget != m_scrollable_base.ClosestWidget)
            {
                SoundManager.play_sound(SoundType.UIAdvisorWheelBeep);
            }
            closest_widget = m_scrollable_base.ClosestWidget;
            yield return null;
        }
        yield return StartCoroutine(gacha_idle_coroutine());
    }
    private IEnumerator gacha_idle_coroutine()
    {
        yield return null;
        // Finds the widget showing the winner by comparing data references.
        for (int i = 0; i < m_scrollable_base.Widgets.Length; i++)
        {
            if (m_scrollable_base.Widgets[i].Data == m_state.Winner)
            {
                m_final_widget_index = i;
                m_final_scrollable_widget = m_scrollable_base.Widgets[i] as WidgetScrollableAdvisor;
                break;
            }
        }
        m_animation.Play(m_animation_clip_prep.name);
        yield return new WaitForSeconds(m_animation_clip_prep.length);
        // The position is saved before the widget moves to the reveal panel, so spin_gacha can put
        // it back.
        m_widget_position = m_final_scrollable_widget.transform.localPosition;
        m_final_scrollable_widget.reparent(m_reveal_panel.transform, false);
        m_tweens_idle.play(true);
        float idle_timer = 0f;
        // Each pass waits one second. idle_timer++ compares the old value, so with
        // m_idle_seconds_interaction at 3 the hint appears on the fourth pass. The reveal check
        // uses the incremented value, so a value of 8 auto-reveals on the eighth pass.
        while (UIHelper.is_any_playing(m_tweens_idle))
        {
            yield return GameHelperTycoon.WAIT_FOR_SECOND;
            if (idle_timer++ >= m_idle_seconds_interaction && !m_display_interaction.activeSelf)
            {
                NGUITools.SetActive(m_display_interaction, true);
                m_display_interaction.transform.position = m_final_scrollable_widget.transform.position;
            }
            if (idle_timer >= m_idle_seconds_reveal)
            {
                // on_reveal_click resets the idle tweens, which would also end the loop; break
                // leaves at once.
                on_reveal_click();
                break;
            }
        }
        NGUITools.SetActive(m_display_interaction, false);
    }
    private IEnumerator gacha_reveal_coroutine()
    {
        m_widget_advisor_reveal.reveal();
        m_label_status.set_loc("LABEL_ADDED_TO_COLLECTION");
        // The refund is read and then cleared, so a later reveal does not show it again.
        PlayerResourceChangeData duplicate_refund = AdvisorManager.Gacha.DuplicateRefund;
        AdvisorManager.Gacha.clear_duplicate_refund();

        // The new-advisor clip plays unless the advisor is owned more than once. In that case,
        // zero level progress with no refund plays the level-up or max level-up clip; anything
        // else plays the duplicate clip.
        string clip_name = m_animation_clip_new.name;
        if (m_state.Winner.CurrentCount > 1)
        {
            if (m_state.Winner.LevelProgress == 0 && duplicate_refund == null)
            {
                clip_name = m_state.Winner.IsMaxLevel ? m_animation_clip_level_up_max.name : m_animation_clip_level_up.name;
            }
            else
            {
                clip_name = m_animation_clip_duplicate.name;
            }
        }
        m_animation.Play(clip_name);
        TweenPosition tween_position = m_final_scrollable_widget.GetComponent<TweenPosition>();
        // The tween's delay is zeroed below, so later reveals reuse the largest delay stored here.
        m_final_tween_delay = Mathf.Max(m_final_tween_delay, tween_position.delay);
        yield return new WaitForSeconds(m_final_tween_delay);
        // The move starts from wherever the widget sits after reparenting.
        tween_position.from = m_final_scrollable_widget.transform.localPosition;
        tween_position.delay = 0f;
        tween_position.play(true, true);
        // With a refund, the label shows the exchanged amount and the flyoffs finish before spin
        // again is offered.
        if (duplicate_refund != null)
        {
            m_label_status.set_loc("DESCRIPTION_EXCHANGED", StringDefinitions.build_string(duplicate_refund, 0, 2, true));
            float delay = FlyoffManager.show_popup_resource_flyoffs(this, duplicate_refund, 1.0f, m_transform_flyoff_origin);
            yield return new WaitForSeconds(delay);
        }
        show_spin_again();
        if (ScreenAdvisorGachaSpin.on_advisor_reveal_event != null)
        {
            ScreenAdvisorGachaSpin.on_advisor_reveal_event(m_state);
        }
    }
    private void on_purchased_listener(ProductBase product, ProductSource source)
    {
        // Ignored unless a gacha spin product was bought while this screen is showing; then it
        // respins only if the user chose to spin again.
        if (!(product is ProductAdvisorGachaSpin) || !IsShowing)
        {
            return;
        }
        if (m_state != null)
        {
            if (m_state.SpinAgain)
            {
                show_collected(spin_gacha);
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Caches the Animation and rewinds it to the start of the open clip.
        m_animation = GetComponent<Animation>();
        UIHelper.reset(m_animation, m_animation_clip_open.name);
    }
}
