/*
 * A general toast that shows a given message and an optional sprite for a chosen or default
 * duration.
 */
using UnityEngine;

public class ToastMessage : ToastBase
{
    [SerializeField] UISprite m_icon;
    [SerializeField] UILabel m_message;

    public void request(string message, float wait_duration = -1f, string sprite_name = null)
    {
        // A duration of zero or less, such as the default -1, falls back to m_wait_duration.
        // Relevance depends on this value being positive.
        m_remaining_wait = wait_duration > 0f ? wait_duration : m_wait_duration;
        UIHelper.set_value(m_message, message);
        // A null or empty sprite name leaves the icon unchanged.
        if(m_icon != null && !string.IsNullOrEmpty(sprite_name))
        {
            m_icon.spriteName = sprite_name;
        }
        show();
    }
    public override bool is_relevant()
    {
        return m_remaining_wait > 0f;
    }
    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        StartCoroutine(waiting_coroutine());
    }
}
