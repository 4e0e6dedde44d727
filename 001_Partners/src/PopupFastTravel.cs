/*
 * The fast-travel popup lists the active lineage's kingdoms and all lineage buttons; a click
 * dismisses it and moves the map. Awake collects the row widgets from both grids once, and every
 * show repopulates them through refresh_widgets. IsAvailable gates the feature on unlocked
 * lineages, Earth progress or past franchise purchases. Clicking an unavailable lineage shows the
 * soft-currency cost of the house of the kingdom that leads into it.
 */
using System;
using UnityEngine;

public partial class PopupFastTravel : PopupBase {
  #region Static
  public const FranchiseType REQUIRED_FRANCHISE = FranchiseType.MuseumOfRiches;
  /// <summary>
  /// True when Space or Jungle is unlocked, when the furthest Earth kingdom's enum value exceeds 2,
  /// or when any of three franchises was ever bought.
  /// </summary>
  public static bool IsAvailable {
    get {
      if (KingdomManager.is_lineage_unlocked(LineageType.Space) || KingdomManager.is_lineage_unlocked(LineageType.Jungle)) {    return true;    }
      // This compares the enum's integer value, so it depends on the declared order of
      // KingdomType.
      if (((int)KingdomManager.get_max_kingdom_unlocked(LineageType.Earth)) > 2) {    return true;    }
      return (Statistics.get_num_purchases(FranchiseType.MuseumOfRiches) > 0 || Statistics.get_num_purchases(FranchiseType.NationalSpySupply) > 0 || Statistics.get_num_purchases(FranchiseType.KickbackBank) > 0);
    }
  }
  #endregion
  [SerializeField] private UIGrid  m_grid_kingdom_widgets;
  [SerializeField] private UIGrid  m_grid_lineage_widgets;
  [SerializeField] private UILabel m_label_active_lineage;

  WidgetFastTravelKingdom[] m_widgets_kingdom;
  WidgetFastTravelLineage[] m_widgets_lineage;

  /// <summary>
  /// The transform of the last active kingdom row, or null before Awake or when no row is active.
  /// </summary>
  public Transform TransformWidgetKingdomLast { get {  WidgetFastTravelKingdom widget_kingdom = (m_widgets_kingdom == null) ? null : Array.FindLast(m_widgets_kingdom, x => x.gameObject.activeSelf);    return (widget_kingdom == null) ? null : widget_kingdom.transform;   } }

  public Transform get_transform_widget_lineage(LineageType lineage_type) {
    WidgetFastTravelLineage widget_lineage = (m_widgets_lineage == null) ? null : Array.FindLast(m_widgets_lineage, x => (x.LineageType == lineage_type));
    return (widget_lineage == null) ? null : widget_lineage.transform;
  }

  public void on_kingdom_click(KingdomType kingdom_type) {
    // The popup closes first, even when the map is missing or the kingdom is already visible.
    dismiss();

    ScreenMap screen_map = ScreenManager.get<ScreenMap>();
    if (screen_map == null) {      return;    }
    if (kingdom_type == screen_map.VisibleKingdomType) { return; }   // Already here.

    screen_map.snap_to_kingdom(kingdom_type, null);
  }

  public void on_lineage_click(LineageType lineage_type) {
    dismiss();

    ScreenMap screen_map = ScreenManager.get<ScreenMap>();
    if (screen_map == null) {      return;    }
    if (lineage_type == KingdomManager.ActiveLineage) { return; }   // Already there.

    // Both the map view and KingdomManager's active lineage change here; a click on the current
    // lineage changes neither.
    screen_map.switch_lineage(lineage_type);
    KingdomManager.set_active_lineage(lineage_type);
  }

  public void on_lineage_unavailable_click(WidgetFastTravelLineage widget) {
    if (widget == null) {      return;    }

    KingdomType kingdom_type_transitioning_to = KingdomManager.get_transition_to(widget.LineageType);
    // A lineage with no kingdom leading into it shows no info.
    if (kingdom_type_transitioning_to == KingdomType.Invalid) {      return;    }

    BuildingHouse house = BuildingManager.get_house(kingdom_type_transitioning_to);
    if (house == null) {      return;    }

    string description = Localization.Format("DESCRIPTION_LOCKED_CURRENCY_SOFT", StringDefinitions.build_string(house.Definition.CostBase.Amount, 0, null, 2, true));
    show_widget_unavailable_info(widget.transform, description, null);
  }

  /// <summary>
  /// The kingdom rows follow the map: the active lineage's kingdoms up to the one after the
  /// furthest unlocked, whose house is still for sale. The rows past them are hidden.
  /// </summary>
  private void refresh_widgets() {
    LineageType lineage_type = KingdomManager.ActiveLineage;
    var kingdoms = KingdomManager.KingdomDefinitionsLineage[lineage_type];
    // Example: with furthest unlocked index 3, this gives 5 rows, capped at the lineage's kingdom
    // count, so a 4-kingdom lineage shows 4. With index -1 only the first row shows.
    int num_kingdoms = Mathf.Min(KingdomManager.get_max_kingdom_unlocked_index(lineage_type) + 2, kingdoms.Count);
    for (int i = 0; i < m_widgets_kingdom.Length; ++i) {
      m_widgets_kingdom[i].populate(i < num_kingdoms ? kingdoms[i] : null);
    }
    for (int i = 0; i < m_widgets_lineage.Length; ++i) {
      m_widgets_lineage[i].refresh();
    }
    UIHelper.set_value(m_label_active_lineage, StringDefinitions.DISPLAY_NAMES_LINEAGE[lineage_type]);
    // Grids reposition after population so the layout follows the rows just shown or hidden.
    m_grid_kingdom_widgets.Reposition();
    m_grid_lineage_widgets.Reposition();
  }

  #region PopupBase inherited
  protected override void on_show_start() {
    base.on_show_start();

    refresh_widgets();
  }

  protected override void Awake() {
    base.Awake();

    // These arrays stay null until Awake, and refresh_widgets and the transform getters read them.
    m_widgets_kingdom = GameHelper.get_sorted_components_in_direct_children<WidgetFastTravelKingdom>(m_grid_kingdom_widgets, true);
    m_widgets_lineage = GameHelper.get_sorted_components_in_direct_children<WidgetFastTravelLineage>(m_grid_lineage_widgets, true);
  }
  #endregion
}
