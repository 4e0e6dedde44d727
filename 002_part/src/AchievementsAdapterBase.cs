using UnityEngine;

/// <summary>
/// Adapters are ScriptableObject assets so instances can be listed in AchievementsAdapterConfig and
/// loaded with it.
/// </summary>
public abstract class AchievementsAdapterBase : ScriptableObject, IAchievementsAdapter
{
    /// <summary>
    /// Empty by default; subclasses override it to give their own name.
    /// </summary>
    public virtual string AdapterName { get { return string.Empty; } }

    /// <summary>
    /// Implementations must handle initialization on the first call, and update on subsequent calls. If player achievements are saved in the cloud, then this method should also fetch the cloud data and update the local data accordingly.
    /// </summary>
    public abstract void init();

    /// <summary>
    /// Implementations should update and persist a locally cached version of the award progress for the given achievement id.
    /// </summary>
    /// <param name="id">The Achievement ID to update.</param>
    /// <param name="target_amount">The total amount of progress required to award the achievement.</param>
    /// <param name="new_amount">The new value to replace the previous locally cached award progress amount.</param>
    public abstract void update_achievement_progress(string id, float target_amount, float new_amount);

    /// <summary>
    /// Complete the award progress for the given achievement id (i.e. award the achievement).
    /// </summary>
    /// <param name="id">The Achievement ID to complete.</param>
    /// <param name="target_amount">The total amount of progress required to award the achievement.</param>
    public abstract void complete_achievement(string id, float target_amount);

    /// <summary>
    /// Present some internal achievements display. This is not tied to a specific platform service and will likely be a temporary view.
    /// </summary>
    public abstract void show_achievements();
}
