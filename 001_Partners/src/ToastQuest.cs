/*
 * Announces a completed quest or an unlocked quest reward. It is relevant when quests are
 * available and either a reward is ready or an active quest has reached its goal since it was last
 * seen. show picks the icon: the tier's crate sprite when a reward is ready, otherwise the sprite
 * of the first newly completed quest, otherwise a default. A click opens the quests screen if the
 * toast is still relevant.
 */
using UnityEngine;

public class ToastQuest : ToastBase
{
    [SerializeField] WidgetIcon2D m_icon;
    [SerializeField] UILabel m_label;
    [SerializeField] string m_sprite_name_default;
    [SerializeField] string[] m_sprite_names_crate;

    public override void show()
    {
        base.show();
        string sprite_name = string.Empty;
        // Default title, replaced below when a reward is ready.
        UIHelper.set_loc(m_label, "TITLE_QUEST_COMPLETED");
        if(QuestManager.IsRewardAvailable)
        {
            // The tier's crate sprite; if this name is empty, the loop below still searches for a
            // completed quest.
            sprite_name = m_sprite_names_crate.value_or_default((int)QuestManager.CurrentTierType);
            UIHelper.set_loc(m_label, "TITLE_REWARD_UNLOCKED");
        }
        for(int i = 0; string.IsNullOrEmpty(sprite_name) && i < QuestManager.ActiveQuests.Length; ++i)
        {
            QuestBase quest = QuestManager.ActiveQuests[i];
            // Newly completed means progress at or past the goal while last seen progress was
            // below it; for example, goal 10, progress 10, last seen 7.
            if(quest != null && quest.Progress >= quest.Goal && quest.ProgressLastSeen < quest.Goal)
            {
                sprite_name = quest.Sprite;
            }
        }
        // Falls back to the default when no name was found or change_sprite returns false.
        if(string.IsNullOrEmpty(sprite_name) || !m_icon.change_sprite(sprite_name))
        {
            m_icon.change_sprite(m_sprite_name_default);
        }
    }
    public override void on_click()
    {
        base.on_click();
        if(is_relevant())
        {
            ScreenManager.show<ScreenQuests>();
        }
    }
    public override bool is_relevant()
    {
        if(!QuestManager.IsAvailable)
        {
            return false;
        }
        if(QuestManager.IsRewardAvailable)
        {
            return true;
        }
        for(int i = 0; i < QuestManager.ActiveQuests.Length; ++i)
        {
            QuestBase quest = QuestManager.ActiveQuests[i];
            if(quest != null && quest.Progress >= quest.Goal && quest.ProgressLastSeen < quest.Goal)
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
}
