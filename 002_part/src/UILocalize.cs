/*
 * Pushes localized text onto the label, or the sprite name onto the sprite, of this object's
 * UIWidget. Start builds a cached parameter array, subscribes to a static change event when any
 * parameter comes from the shared cache, and applies the value; OnLocalize applies it again later.
 * s_cache is static and shared by every instance. Code that updates it calls
 * invoke_localization_cache_changed_event so that each subscribed instance rebuilds its parameters
 * and refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Localization method. Works on the same game object.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/UI/Localize")]
public class UILocalize : MonoBehaviour
{
    public static Dictionary<LocalizationCacheType, string> s_cache = new Dictionary<LocalizationCacheType, string>(10);
    public static event Action on_localization_cache_changed_event = null;

    public static void invoke_localization_cache_changed_event()
    {
        if (UILocalize.on_localization_cache_changed_event != null)
            UILocalize.on_localization_cache_changed_event();
    }

    public string[] m_params = new string[0];
    public string[] m_params_key = new string[0];
    public LocalizationCacheType[] m_params_enum = new LocalizationCacheType[0];
    private string[] m_params_cached;

    // Localization key
    public string key;

    /// <summary>
    /// Empty values are ignored. A label used as a UIInput's label gets the input's default text
    /// instead. A sprite also becomes the normal sprite of a parent UIButton that tweens it, and is
    /// then resized pixel-perfect.
    /// </summary>
    public string value { set { if (!string.IsNullOrEmpty(value)) { UIWidget w = GetComponent<UIWidget>(); UILabel lbl = w as UILabel; UISprite sp = w as UISprite; if (lbl != null) { UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject); if (input != null && input.label == lbl) { input.defaultText = value; } else { lbl.text = value; } } else if (sp != null) { UIButton btn = NGUITools.FindInParents<UIButton>(sp.gameObject); if (btn != null && btn.tweenTarget == sp.gameObject) { btn.normalSprite = value; } sp.spriteName = value; sp.MakePixelPerfect(); } } } }

    /// <summary>
    /// Refreshes only after Start has run, because the parameters are built in Start.
    /// </summary>
    void OnEnable() { if (mStarted) OnLocalize(); }
    bool mStarted = false;

    void Start()
    {
        build_params();

        // Subscribes only when there are cache-based parameters; OnDestroy removes the handler
        // either way.
        if (m_params_enum.Length > 0)
            UILocalize.on_localization_cache_changed_event += on_localization_cache_changed_listener;

        mStarted = true;
        OnLocalize();
    }

    /// <summary>
    /// This function is called by the Localization manager via a broadcast SendMessage.
    /// </summary>

    void OnLocalize()
    {
        if (string.IsNullOrEmpty(key)) return;

        if (m_params_cached == null || m_params_cached.Length == 0)
        {
            string current_text = Localization.Get(key);
            // With no parameters, a trailing "{0}" placeholder is dropped, so "Level {0}" shows as
            // "Level ".
            if (current_text.EndsWith("{0}"))
                current_text = current_text.Replace("{0}", string.Empty);

            value = current_text;
        }
        else
        {
            value = Localization.Format(key, m_params_cached);
        }
    }

    private void build_params()
    {
        // The parameter count is the longest of the three arrays, so lengths 1, 2 and 0 give two
        // parameters.
        int num_params = Mathf.Max(m_params.Length, m_params_key.Length, m_params_enum.Length);
        if (num_params == 0)
            return;

        List<string> _params = new List<string>(num_params);

        for (int a = 0; a < num_params; ++a)
        {
            // For each index, a literal value wins, then a localization key, then the shared cache
            // entry.
            string param = m_params.value_or_default(a);

            if (string.IsNullOrEmpty(param))
            {
                string param_key = m_params_key.value_or_default(a);

                if (string.IsNullOrEmpty(param_key))
                {
                    LocalizationCacheType param_cache_type = m_params_enum.value_or_default(a);
                    // A cache type with no entry becomes an empty string.
                    if (!UILocalize.s_cache.TryGetValue(param_cache_type, out param))
                        param = string.Empty;
                }
                else
                {
                    param = Localization.Get(param_key);
                }
            }

            _params.Insert(a, param);
        }

        m_params_cached = _params.ToArray();
    }

    private void on_localization_cache_changed_listener()
    {
        // Rebuilds before refreshing, so the text picks up the new cache values.
        build_params();
        OnLocalize();
    }

    private void OnDestroy()
    {
        UILocalize.on_localization_cache_changed_event -= on_localization_cache_changed_listener;
    }
}
