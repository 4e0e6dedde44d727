/// <summary>
/// Achievement backend contract: init, progress toward a target amount, and completion.
/// </summary>
public interface IAchievementsAdapter
{
  string AdapterName { get; }

  void init();

  void update_achievement_progress(
    string id,
    float target_amount,
    float new_amount);

  void complete_achievement(string id, float target_amount);
}
