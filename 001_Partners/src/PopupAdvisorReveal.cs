/*
 * Plays the reveal for an advisor the player received, then a collected slam before the popup
 * closes. show stores the advisor and fills the reveal widget before base.show. on_show_start then
 * hides the displays and starts reveal_coroutine, which blocks input until the chosen clip ends.
 * The clip is picked by whether the advisor is new, a duplicate, levelled up or at max level.
 * Animation events in those clips call the anim_event methods, which play the rarity stars and
 * step the widget's bonus, perk and XP displays.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class PopupAdvisorReveal : PopupBase
{
    [SerializeField] WidgetAdvisorReveal m_widget_advisor_reveal;

    [SerializeField] GameObject m_display_collected;

    [SerializeField] Transform m_transform_advisor_portrait;
    [SerializeField] Transform m_transform_advisor_stats;

    [SerializeField] Animation m_animation_stars;

    [SerializeField] AnimationClip m_animation_clip_duplicate;
    [SerializeField] AnimationClip m_animation_clip_level_up;
    [SerializeField] AnimationClip m_animation_clip_level_up_max;
    [SerializeField] AnimationClip m_animation_clip_instant_max;
    [SerializeField] AnimationClip m_animation_clip_new;
    [SerializeField] AnimationClip[] m_animation_clip_stars;

    [SerializeField] UITweener[] m_tweens_collected;
    [SerializeField] UITweener[] m_tweens_show_advisor;
    [SerializeField] UITweener[] m_tweens_show_button;

    /// <summary>
    /// Filled from this object in Awake; reveal_coroutine plays the chosen clip on it.
    /// </summary>
    Animation m_animation;

    public AdvisorBase Advisor { get; private set; }

    public Transform TransformAdvisorPortrait
    {
        get { return m_transform_advisor_portrait; }
    }

    public Transform TransformAdvisorStats
    {
        get { return m_transform_advisor_stats; }
    }

    public override void show(params object[] args)
    {
        // With no arguments nothing is shown.
        if (args.Length > 0)
        {
            invoke_show(GameHelperTycoon.get<AdvisorBase>(args), args);
        }
    }

    /// <!-- Animation Event Handlers -->
    public void anim_event_play_stars()
    {
        if (m_animation_stars == null)
            return;

        // The rarity's enum value indexes the star clips; an out-of-range index or a null clip
        // plays no stars.
        int index = (int)Advisor.Rarity;
        if (m_animation_clip_stars.is_index_valid(index) && m_animation_clip_stars[index] != null)
            m_animation_stars.Play(m_animation_clip_stars[index].name);
    }

    public void anim_event_show_body(int offset)
    {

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

    /// <!-- Event Handlers -->
    public void on_dismiss_click()
    {
        // dismiss is passed as the callback, so the popup closes only after the collected tweens
        // finish.
        show_collected(dismiss);
    }

    /// <!-- PopupBase -->
    protected override void on_show_start()
    {
        base.on_show_start();

        NGUITools.SetActive(m_display_collected, false);
        NGUITools.SetActive(m_widget_advisor_reveal, false);
        // Star children are hidden so stars from an earlier reveal do not show before
        // anim_event_play_stars.
        NGUITools.SetActiveChildren(m_animation_stars.gameObject, false);
        UIHelper.reset(m_tweens_collected);
        StartCoroutine(reveal_coroutine());
    }

    /// <!-- Private Methods -->
    void invoke_show(AdvisorBase advisor, params object[] args)
    {
        // Advisor and the widget are set before base.show because on_show_start and the reveal
        // clips read them.
        Advisor = advisor;
        m_widget_advisor_reveal.populate(Advisor);
        base.show(args);
    }

    void show_collected(Action callback)
    {
        // Input stays blocked while the collected tweens play and comes back after their duration,
        // when the callback also runs.
        disable_input(this);
        NGUITools.SetActive(m_widget_advisor_reveal, false);
        NGUITools.SetActive(m_display_collected, true);
        SoundManager.play_sound(SoundType.UIAdvisorCollectedSlam);

        float duration = 0;
        UITweener tween_box = UIHelper.play(m_tweens_collected, true, true);
        // The duration of the tween that UIHelper.play returns sets both delayed calls below.
        duration = UIHelper.get_duration(tween_box, true);

        GameHelper.wait_to_call(this, () =>
        {
            enable_input(this);
        }, duration);

        GameHelper.wait_to_call(this, callback, duration);
    }

    string get_animation_name()
    {
        // A first copy always uses the new clip, whatever its level.
        if (Advisor.CurrentCount == 1)
            return m_animation_clip_new.name;
        // Partial level progress means the copy only added XP, so the duplicate clip plays.
        if (Advisor.LevelProgress != 0)
            return m_animation_clip_duplicate.name;
        // Zero progress below max means the copy just completed a level. For example, CurrentCount
        // 3, LevelProgress 0 and not max gives the level-up clip.
        if (!Advisor.IsMaxLevel)
            return m_animation_clip_level_up.name;

        // At max level, GoldEmpire advisors and festival advisors that are not gacha get the
        // instant-max clip; all others get level-up-max.
        return (Advisor.UnlockType == AdvisorUnlockType.GoldEmpire || (Advisor.FestivalType != FestivalType.Invalid && !Advisor.IsGacha)) ? m_animation_clip_instant_max.name : m_animation_clip_level_up_max.name;
    }

    IEnumerator reveal_coroutine()
    {
        disable_input(this);
        UIHelper.play(m_tweens_show_advisor, true, true);
        UIHelper.play(m_tweens_show_button, true, true);

        // Yields one frame after starting the show tweens, before the widget reveal and the clip
        // start.
        yield return null;

        m_widget_advisor_reveal.reveal();

        // play animation
        string clip_name = get_animation_name();
        m_animation.Play(clip_name);

        // If the clip is not found the state is null and input comes back at once; otherwise it
        // waits the clip's length plus 0.1 s.
        AnimationState anim_state = m_animation[clip_name];
        if (anim_state != null)
            yield return new WaitForSeconds(anim_state.length + 0.1f);

        enable_input(this);
    }

    #region MonoBehaviour functions
    protected override void Awake()
    {
        base.Awake();
        m_animation = GetComponent<Animation>();
    }
    #endregion
}
