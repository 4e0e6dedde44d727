/*
 * Builds the scroll list from every achievement, each wrapped as widget data and sorted by weight.
 * When the screen shows, it picks which platform display to activate and scrolls the list to the
 * first achievement that can be claimed. The snap search reads m_scrollable_base.Data after
 * refresh_scrollable_base has run.
 */
using UnityEngine;

public class ScreenAchievements : ScreenScrollable
{
  #region Fields

  [SerializeField]
  private GameObject m_display_google_play;

  [SerializeField]
  private GameObject m_display_ios;

  [SerializeField]
  private UIGrid m_grid_buttons;

  #endregion

  #region Public Methods

  public void on_stats_click()
  {
    // The screen is dismissed before the stats screen opens, so one replaces the other.
    dismiss();
    ScreenManager.show<ScreenStats>();
  }

  #endregion

  #region Override Methods

  protected override ISortable[] fetch_data()
  {
    var data_achievements = new WidgetScrollableAchievement.WidgetData[AchievementManager.Achievements.Count];

    for(int i = 0; i < AchievementManager.Achievements.Count; ++i)
    {
      data_achievements[i] = new WidgetScrollableAchievement.WidgetData(AchievementManager.Achievements[i]);
    }

    SortingHelper.sort(data_achievements, SortType.Weight);

    return data_achievements;
  }

  protected override void on_show_start()
  {
    base.on_show_start();

    refresh_scrollable_base();

    // The Google Play display shows only when the platform is neither Amazon nor iOS, so on Amazon
    // neither display is active.
    NGUITools.SetActive(m_display_google_play, !Platforms.IsAmazon && !Platforms.IsiOS);
    NGUITools.SetActive(m_display_ios, Platforms.IsiOS);

    // Reposition runs after the displays are toggled, so the grid lays out the buttons that are
    // now active.
    m_grid_buttons.Reposition();

    // snap to the first claimable achievement
    var widget = System.Array.Find(m_scrollable_base.Data, x => (x as WidgetScrollableAchievement.WidgetData).Achievement.CanClaim);
    if(widget != null)
    {
      m_scrollable_base.snap_to_data(widget);
    }
  }

  #endregion
}
