/*
 * Toast that is relevant while an affordable house exists within the lineage's final kingdom.
 */
using UnityEngine;

public class ToastHouse : ToastBase
{
    public override bool is_relevant()
    {
        BuildingHouse affordable_house = BuildingManager.get_affordable_house(KingdomManager.ActiveLineage, true);
        if (affordable_house == null)
        {
            return false;
        }

        return affordable_house.KingdomType <= KingdomManager.ActiveLineageKingdomFinal;
    }

    public override void add_listeners()
    {
        base.add_listeners();

        BuildingBase.on_building_purchase_event += on_building_purchase_listener;
    }

    private void on_building_purchase_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
    {
        // Dismisses itself after any house purchase, or after any other purchase that leaves it
        // irrelevant.
        if (building.BuildingType == BuildingType.House || !is_relevant())
        {
            dismiss(true);
        }
    }
}
