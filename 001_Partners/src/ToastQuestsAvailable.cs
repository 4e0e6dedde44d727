/*
 * Announces new quests, meaning active quests whose last seen progress is negative. A cooldown
 * held only in memory starts on a click or when the display time runs out. A click opens the
 * quests screen if the toast is still relevant.
 */
using System.Collections;
using UnityEngine;

public class ToastQuestsAvailable : ToastBase
{
    [SerializeField] WidgetIcon2D m_icon;
    [SerializeField] string[] m_sprite_names_crate;
    [SerializeField] float m_cooldown;

    /// <summary>
    /// Not saved; each new instance starts at zero.
    /// </summary>
    private double m_time_dismissed;

    public override void show()
    {
        base.show();
        // Indexes the crate sprites directly by tier, so the array needs an entry for every tier
        // value.
        string sprite_name = m_sprite_names_crate[(int)QuestManager.CurrentTierType];
        for(int i = 0; i < QuestManager.ActiveQuests.Length; ++i)
        {
            QuestBase quest = QuestManager.ActiveQuests[i];
            if(quest != null && quest.ProgressLastSeen < 0d)
            {
                // The icon changes only if some quest is unseen; otherwise the previous sprite
                // stays.
                m_icon.change_sprite(sprite_name);
                return;
            }
        }
    }
    public override void on_click()
    {
        base.on_click();
        if(is_relevant())
        {
            ScreenManager.show<ScreenQuests>();
        }
        // Set after the relevance check, so that check is not blocked by the new cooldown.
        m_time_dismissed = Main.CurrentTime;
    }
    public override bool is_relevant()
    {
        if(!QuestManager.IsAvailable)
        {
            return false;
        }
        for(int i = 0; i < QuestManager.ActiveQuests.Length; ++i)
        {
            QuestBase quest = QuestManager.ActiveQuests[i];
            // Needs strictly more than m_cooldown seconds since the dismissal; for example, a
            // cooldown of 30 after a dismissal at 100 means relevant only after 130.
            if(quest != null && quest.ProgressLastSeen < 0d && m_time_dismissed + m_cooldown < Main.CurrentTime)
            {
                return true;
            }
        }
        return false;
    }
    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        m_remaining_wait = m_wait_duration;
        StartCoroutine(waiting_coroutine());
    }
    protected override IEnumerator on_wait()
    {
        if(m_remaining_wait <= 0f)
        {
            m_time_dismissed = Main.CurrentTime;
        }
        yield break;
    }
}
