/*
 * Base for toast notifications that slide in and out with NGUI tweens. show and dismiss play their
 * tween arrays and schedule the matching finished handler after the chosen tween's duration plus
 * delay. IsTweening is true from the start of a tween until that handler runs. A subclass can
 * drive waiting_coroutine, which counts m_remaining_wait down while the toast is relevant and then
 * dismisses it. Priority comes from the serialized order computed in editor_validate. It is
 * reloaded in Awake, setup and dismiss, so set_to_ultra_priority lasts only until the next
 * dismiss.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class ToastBase : MonoBehaviour
{
    #region Events

    public static event Action<ToastBase> on_show_tweens_finished_event = null;
    public static event Action<ToastBase> on_dismiss_tweens_finished_event = null;

    public static event Action<ToastBase> on_toast_click_event = null;

    #endregion

    #region Properties

    public int Priority { get; private set; }
    public string ClassName { get; private set; }
    public bool IsTweening { get; private set; }

    public bool DismissByPopup { get { return m_dismiss_by_popup; } }
    public bool IgnoreCooldown { get { return m_ignore_cooldown; } }
    public float RemainingWait { get { return m_remaining_wait; } }
    public Toaster.Side Side { get { return m_side; } }

    #endregion

    #region Data Members
    [HideInInspector] [SerializeField] private int m_priority;
    
    [HideInInspector] [SerializeField] private Toaster.Side m_side = Toaster.Side.Invalid;

    [SerializeField] private int m_editor_sort_order;
    [SerializeField] private bool m_dismiss_by_popup = true;
    [SerializeField] private bool m_dismiss_on_click = true;
    [SerializeField] private bool m_ignore_cooldown;
    
    [SerializeField] protected float m_wait_duration;
    [SerializeField] protected UITweener[] m_tweens_show;
    [SerializeField] protected UITweener[] m_tweens_dismiss;

    protected Transform m_transform;
    protected float m_remaining_wait;
    
    #endregion


    #region Public Methods

    [System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void editor_validate()
    {
        // Left-side toasts allow sort orders 0 to 13, others 0 to 15. Priority is the inverse: a
        // left toast with sort order 3 gets priority 10.
        int max = m_side == Toaster.Side.Left ? 13 : 15;
        m_editor_sort_order = Mathf.Clamp(m_editor_sort_order, 0, max);
        m_priority = max - m_editor_sort_order;
    }

    public virtual void setup()
    {
        add_listeners();
        Priority = fetch_priority();
    }

    public virtual void show()
    {
        // Stops any running wait or tween callback, so a toast shown again does not later run an
        // earlier dismiss.
        StopAllCoroutines();

        NGUITools.SetActive(gameObject, true);
        SoundManager.play_sound(SoundType.UIToasterSlide);

        UITweener tween = UIHelper.play(m_tweens_show, true, !IsTweening);
        // If there is no tween to play, IsTweening stays unchanged and no finished handler is
        // scheduled.
        if (tween != null)
        {
            IsTweening = true;
            GameHelper.wait_to_call(this, on_show_tweens_finished, tween.duration + tween.delay);
        }
    }

    public virtual void dismiss(bool reset_remaining_wait = true)
    {
        // An inactive toast is left alone, with no sound, tween or event.
        if (!gameObject.activeInHierarchy)
        { return; }

        StopAllCoroutines();

        // Restores the serialized priority, undoing set_to_ultra_priority.
        Priority = fetch_priority();

        SoundManager.play_sound(SoundType.UIToasterSlide);
        
        // Passing false keeps the remaining wait, so a toast can continue its countdown when shown
        // again.
        if (reset_remaining_wait)
        { m_remaining_wait = 0; }
        UITweener tween = UIHelper.play(m_tweens_dismiss, true, !IsTweening);
        if (tween != null)
        {
            IsTweening = true;
            GameHelper.wait_to_call(this, on_dismiss_tweens_finished, tween.duration + tween.delay);
        }
    }

    public virtual void on_click()
    {
        // Click dismissal only happens when no tween is running. A toast that is no longer
        // relevant is dismissed whatever that flag says.
        if (!IsTweening && m_dismiss_on_click)
        {
            dismiss();
        }

        if (!is_relevant())
        {
            dismiss();
        }

        // The click event fires in every case, whether or not the toast was dismissed.
        if (on_toast_click_event != null)
        { on_toast_click_event(this); }
    }

    public void set_show_tween_delay(float delay)
    {
        // Expects every element to be non-null, unlike on_show_tweens_finished, which skips null
        // entries.
        for (int i = 0; i < m_tweens_show.Length; ++i)
        {
            m_tweens_show[i].delay = delay;
        }
    }

    /// <summary>
    /// Defaults to false, so a subclass that does not override it is dismissed on any click and has
    /// its wait zeroed on the first tick.
    /// </summary>
    public virtual bool is_relevant() { return false; }

    public void set_to_ultra_priority() { Priority = int.MaxValue; }

    #endregion

    #region Protected Methods

    public virtual void add_listeners() { }

    protected void disable_tweens()
    {
        m_tweens_dismiss.set_enabled(false);
        m_tweens_show.set_enabled(false);
        IsTweening = false;
    }

    /// <summary>
    /// Virtual so subclasses can compute priority at runtime; Awake, setup and dismiss all read
    /// through this method.
    /// </summary>
    protected virtual int fetch_priority() { return m_priority; }

    protected virtual void on_show_tweens_finished()
    {
        for (int i = 0, n = m_tweens_show.Length; i < n; ++i)
        {
            UITweener tween = m_tweens_show[i];
            if (tween == null)
            { continue; }

            Transform tween_transform = tween.transform;
            // Resets each tweened transform and moves TweenPosition targets to their end point, so
            // the toast rests at the exact final layout. MarkAsChanged then asks NGUI widgets
            // below it to redraw.
            tween_transform.reset_locals();

            TweenPosition tween_position = tween as TweenPosition;
            if (tween_position != null)
            { tween_transform.localPosition = tween_position.to; }

            tween_transform.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
        }
        
        IsTweening = false;
        if (on_show_tweens_finished_event != null)
        { on_show_tweens_finished_event(this); }
    }

    protected virtual void on_dismiss_tweens_finished()
    {
        // Deactivating here, after the tween, lets the slide-out play while the object is still
        // visible.
        NGUITools.SetActive(gameObject, false);
        IsTweening = false;

        if (on_dismiss_tweens_finished_event != null)
        { on_dismiss_tweens_finished_event(this); }
    }

    protected virtual void on_pause_tweens_finished()
    {
        NGUITools.SetActive(gameObject, false);
    }

    protected IEnumerator waiting_coroutine()
    {
        while (m_remaining_wait > 0)
        {
            yield return UIManager.WAIT_FOR_TIMER;

            // Each tick removes 0.5 while the toast is relevant: a wait of 2 ends after 4 ticks.
            // An irrelevant toast drops to 0 at once.
            if (is_relevant())
            { m_remaining_wait = Mathf.Max(0, m_remaining_wait - 0.5f); }
            else
            { m_remaining_wait = 0; }

            // The subclass hook runs to completion before the next tick starts.
            yield return StartCoroutine(on_wait());
        }

        dismiss();
    }

    protected virtual IEnumerator on_wait()
    {
        yield break;
    }

    private void OnEnable()
    {
        // Enabling or disabling the object stops both tween sets and clears IsTweening, so a new
        // show starts from a known state.
        disable_tweens();
    }

    private void OnDisable()
    {
        disable_tweens();
    }

    protected virtual void Awake()
    {
        m_transform = transform;
        // Stores the runtime subclass name, not "ToastBase".
        ClassName = GetType().ToString();
        Priority = fetch_priority();
    }

    #endregion
}
