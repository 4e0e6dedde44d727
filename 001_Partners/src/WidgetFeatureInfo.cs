/*
 * Info panel for one feature that opens and closes with a button. show activates the panel, plays
 * its tweens forward and records the time it was shown. dismiss plays the tweens backward, hides
 * the panel once their duration has passed, and raises a static event. Enabling the widget resets
 * it to hidden, and disabling it hides the panel at once.
 */
using System;

using UnityEngine;

public class WidgetFeatureInfo : MonoBehaviour
{
    #region Members

    [SerializeField] private FeatureInfoType m_feature_info_type = FeatureInfoType.Invalid;
    [SerializeField] private GameObject m_display_info;
    [SerializeField] private UITweener[] m_tweens_info;


    private Double m_time_shown;

    #endregion

    #region Delegates

    public static event System.Action<WidgetFeatureInfo> on_feature_info_dismiss_event;

    #endregion

    #region Properties

    public FeatureInfoType FeatureInfoType
    {
        get { return m_feature_info_type; }
    }

    public Double SecondsShown
    {
        get
        {
            return Main.CurrentTime - m_time_shown;
        }
    }

    #endregion

    #region Button Events

    public void on_button_click()
    {
        if (m_display_info.activeSelf)
        {
            dismiss();
        }
        else
        {
            show();
        }
    }

    #endregion

    #region Utils

    public void show()
    {
        // Captured before activation, so it is true only when the panel was hidden before this
        // call.
        Boolean enable = !m_display_info.activeSelf;

        NGUITools.SetActive(m_display_info, true);
        UIHelper.play(m_tweens_info, true, enable);
        m_time_shown = Main.CurrentTime;
    }

    public void dismiss()
    {
        if (!m_display_info.activeSelf) { return; }

        UITweener tween = UIHelper.play(m_tweens_info, false);
        // Hiding is delayed by the reverse tween's duration so the animation can finish first.
        GameHelper.wait_to_call(this, on_dismiss_complete, UIHelper.get_duration(tween));

        if (on_feature_info_dismiss_event != null) { on_feature_info_dismiss_event(this); }
    }

    public void on_dismiss_complete()
    {
        UIHelper.reset(m_tweens_info);
        NGUITools.SetActive(m_display_info, false);
    }

    private void OnEnable()
    {
        UIHelper.reset(m_tweens_info);
        NGUITools.SetActive(m_display_info, false);
    }

    private void OnDisable()
    {
        // If the widget is disabled while the panel is showing, the panel is reset and hidden at
        // once rather than waiting for the delay.
        if (m_display_info.gameObject.activeSelf) { on_dismiss_complete(); }
    }
    #endregion
}
