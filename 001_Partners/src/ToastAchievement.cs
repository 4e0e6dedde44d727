/*
 * Shows a toast while any achievement can be claimed, with that achievement's sprite as the icon.
 * Clicking it opens the achievements screen if one is still claimable.
 */
using UnityEngine;

public class ToastAchievement : ToastBase
{
    [SerializeField] WidgetIcon2D m_sprite_icon;

    public override void show()
    {
        base.show();
        // Takes the first claimable achievement in list order; if there is none, the icon keeps
        // its previous sprite.
        Achievement achievement = AchievementManager.Achievements.Find(x => x.CanClaim);
        if(m_sprite_icon != null && achievement != null)
        {
            m_sprite_icon.change_sprite(achievement.Sprite);
        }
    }
    public override void on_click()
    {
        base.on_click();
        if(is_relevant())
        {
            ScreenManager.show<ScreenAchievements>();
        }
    }
    public override bool is_relevant()
    {
        return AchievementManager.Achievements.Find(x => x.CanClaim) != null;
    }
    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        // Restarts the countdown from the default duration each time the show tweens end.
        m_remaining_wait = m_wait_duration;
        StartCoroutine(waiting_coroutine());
    }
}
