/*
 * A quest to raise a franchise building a set number of levels past the best franchise level
 * recorded across lineages. activate saves the goal and the initial progress under keys that setup
 * builds, so setup must run first. setup also subscribes to building upgrades. Each franchise
 * upgrade above the current progress then advances the quest by the difference.
 */
using System;
using UnityEngine;

public class QuestUpgradeFranchise : QuestBase
{
    public override double Goal
    {
        get { return SaveSystem.get_double(m_save_key_goal); }
    }

    public override double ProgressInitial
    {
        get { return SaveSystem.get_double(m_save_key_progress_initial); }
    }

    public override void activate()
    {
        base.activate();
        
        int max_level = 0;
        int min_level = 0;

        // The loop starts at 1, so the first entry of the lineage list is skipped.
        for (int i = 1; i < EnumList.LINEAGE_TYPE.Length; ++i)
        {
            LineageType type = EnumList.LINEAGE_TYPE[i];

            min_level = Mathf.Max(min_level, BuildingManager.get_max_level(type));
            max_level = Math.Max(Statistics.get_max_level_franchise(type), max_level);
        }

        // For example, a best recorded franchise level of 12 with m_levels of 3 gives a goal of
        // 15.
        max_level += m_levels;

        SaveSystem.set_double(m_save_key_goal, max_level);
        // Progress starts at the highest level BuildingManager reports across the lineages, so
        // only upgrades beyond that level count.
        Progress = min_level;
        SaveSystem.set_double(m_save_key_progress_initial, min_level);
    }

    public override void setup()
    {
        base.setup();

        m_save_key_goal = SAVE_KEY_PREFIX + EnumCache.QUEST_TYPE[QuestType] + "Goal";
        m_save_key_progress_initial = SAVE_KEY_PREFIX + EnumCache.QUEST_TYPE[QuestType] + "ProgressInitial";

        BuildingBase.on_building_upgraded_event += on_building_upgraded_listener;
    }

    public override void editor_validate()
    {
        base.editor_validate();

        m_quest_type = QuestType.UpgradeFranchise;
    }

    private void on_building_upgraded_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
    {
        // Only franchise buildings count, and a level at or below the current progress adds
        // nothing.
        if (building.BuildingType != BuildingType.Franchise || building.Level <= Progress)
        {
            return;
        }

        // For example, with progress at 13, a franchise reaching level 15 passes 2 to
        // update_progress.
        update_progress(building.Level - Progress);
    }

    [SerializeField]
    int m_levels;

    private string m_save_key_goal;

    private string m_save_key_progress_initial;
}
