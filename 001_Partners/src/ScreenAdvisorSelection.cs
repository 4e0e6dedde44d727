/*
 * Lets the player choose which unlocked advisor fills one slot of a lineage. show reads lineage,
 * slot and perk arguments, and invoke_show checks them before storing the lineage and slot. It
 * then either refreshes in place with an animation or falls through to the base show. refresh
 * passes the lineage to the slot widgets, then rebuilds the list through fetch_data and
 * sort_advisors and updates the labels and the next-lineage icon. Sort type and direction are kept
 * in SaveSystem, and a perk sort type applies to one sort only. Picking an advisor runs a
 * coroutine that swaps it with the slot's current advisor while input is disabled.
 */
using UnityEngine;
using System;
using System.Collections;

public class ScreenAdvisorSelection : ScreenScrollable
{
  #region Constants

  private const string SAVE_KEY_SORT_TYPE      = "ScreenAdvisors::SortType";
  private const string SAVE_KEY_SORT_ASCENDING = "ScreenAdvisors::SortAscending";

  #endregion

  #region Fields

  [SerializeField]
  private Animation m_animation_show;

  [SerializeField]
  private WidgetScrollableAdvisor m_widget_advisor_selected;

  [SerializeField]
  private WidgetAdvisorSlot[] m_slots;

  [SerializeField]
  private WidgetAdvisorSortToggle[] m_toggles_sort;

  [SerializeField]
  private GameObject m_display_empty;

  [SerializeField]
  private GameObject m_display_lineage_select;

  [SerializeField]
  private GameObject m_display_no_lineage_select;

  [SerializeField]
  private WidgetIcon2D m_icon_next_lineage;

  [SerializeField]
  private UILabel m_label_advisor_count;

  [SerializeField]
  private UILabel m_label_advisors;

  [SerializeField]
  private UILabel m_label_next_lineage;

  [SerializeField]
  private UILabel m_label_passive_bonus_total;

  [SerializeField]
  private UILabel m_label_title;

  [SerializeField]
  private WidgetFeatureInfo[] m_widget_info;

  /// <summary>
  /// Invalid here means the saved sort type has not been loaded yet. The getter fills it on first
  /// read.
  /// </summary>
  private AdvisorSortType m_advisor_sort_type = AdvisorSortType.Invalid;
  /// <summary>
  /// Used by the next sort only; sort_advisors resets it to Invalid afterwards.
  /// </summary>
  private PerkType m_advisor_sort_perk_type = PerkType.Invalid;
  private LineageType m_lineage_type = LineageType.Invalid;
  /// <summary>
  /// Holds 0 to 3, because invoke_show rejects any other slot before storing it.
  /// </summary>
  private int m_selected_slot;

  #endregion

  #region Delegate

  /// <summary>
  /// Raised with the slot index each time select_advisor_slot runs, including every valid show.
  /// </summary>
  public static event Action<int> on_advisor_slot_selected_event;

  #endregion

  #region Properties

  public AdvisorSortType AdvisorSortType
  {
    get
    {
      if(m_advisor_sort_type == AdvisorSortType.Invalid)
      {
        // Loaded lazily, with Owned as the default when nothing has been saved.
        m_advisor_sort_type = SaveSystem.get_enum<AdvisorSortType>(SAVE_KEY_SORT_TYPE, AdvisorSortType.Owned);
      }

      return m_advisor_sort_type;
    }
    set
    {
      m_advisor_sort_type = value;
      SaveSystem.set_enum(SAVE_KEY_SORT_TYPE, m_advisor_sort_type);
    }
  }

  public bool AdvisorSortAscending
  {
    // Not cached: every read goes to SaveSystem, and the default is false.
    get { return SaveSystem.get_bool(SAVE_KEY_SORT_ASCENDING, false); }
    set { SaveSystem.set_bool(SAVE_KEY_SORT_ASCENDING, value); }
  }

  public Transform Slot00Transform
  {
    get { return m_slots[0] != null ? m_slots[0].transform : null; }
  }

  public Transform WidgetAdvisorSelectedTransform
  {
    get { return m_widget_advisor_selected != null ? m_widget_advisor_selected.transform : null; }
  }

  public Transform WidgetAdvisor00Transform
  {
    get
    {
      // Returns null when there is no widget at index 0 or when that widget is not a
      // WidgetScrollableAdvisor.
      var widget = m_scrollable_base.get_widget(0) as WidgetScrollableAdvisor;
      return widget != null ? widget.transform : null;
    }
  }

  #endregion

  #region ScreenPopup Methods

  public override void show(params object[] args)
  {
    // With no arguments, nothing happens and the screen is not shown.
    if(args.Length > 0)
    {
      var lineage_type = args.get_enum<LineageType>(LineageType.Invalid);
      // A slot of -1 falls outside 0 to 3, so invoke_show returns early for it.
      var selected_slot = args.get_int(0, -1);
      var perk_type = args.get_enum<PerkType>(PerkType.Invalid);
      invoke_show(lineage_type, selected_slot, perk_type, args);
    }
  }

  public override void refresh()
  {
    for(int i = 0; i < m_slots.Length; i++)
    {
      // The slot widgets receive the lineage before the list and labels are rebuilt for it.
      m_slots[i].LineageType = m_lineage_type;
    }

    populate_scroll_view();
    refresh_text();

    var lineage_type_next = get_next_lineage_type();
    NGUITools.SetActive(m_icon_next_lineage, lineage_type_next != LineageType.Invalid);
    // The sprite is changed even when the icon has just been hidden because there is no next
    // lineage.
    m_icon_next_lineage.change_sprite(KingdomManager.get_lineage_sprite_name(lineage_type_next));
  }

  #endregion

  #region Public Methods

  public void on_get_more_click()
  {
    dismiss();
    PopupManager.show<PopupAdvisorGacha>(UIShowSource.ScreenAdvisorSelectionButtonGetMore);
  }

  public void on_next_lineage_click()
  {
    // Clicks are ignored while the lineage switch animation plays. Passing no perk type clears any
    // pending perk sort in invoke_show.
    if(!m_animation_show.isPlaying)
    {
      show(get_next_lineage_type(), m_selected_slot);
    }
  }

  public void on_sort_type_click()
  {
    for(int i = 0; i < m_toggles_sort.Length; i++)
    {
      // Only the toggle that is current writes the sort type and direction, and it must have a
      // non-null State. Every other toggle is set to null.
      if(m_toggles_sort[i] == UIToggleTriState.Current)
      {
        AdvisorSortType = m_toggles_sort[i].SortType;
        AdvisorSortAscending = UIToggleTriState.Current.State.Value;
      }
      else
      {
        m_toggles_sort[i].State = null;
      }
    }

    populate_scroll_view();
  }

  public void on_select_advisor_click(WidgetScrollableAdvisorSelection widget_advisor)
  {
    var advisor = widget_advisor.Data as AdvisorBase;

    // An advisor that is already active in any lineage cannot be swapped in; a popup explains this
    // instead.
    if(advisor.ActiveLineage != LineageType.Invalid)
    {
      PopupManager.show<PopupAdvisorAlreadyActive>(advisor);
      return;
    }

    // Info widgets are closed before the swap animation starts.
    for(int i = 0; i < m_widget_info.Length; i++)
    {
      m_widget_info[i].dismiss();
    }

    StartCoroutine(activate_advisor_coroutine(widget_advisor));
  }

  protected override ISortable[] fetch_data()
  {
    // A refresh that runs before the screen is showing gets an empty list and leaves the empty
    // display unchanged.
    if(!IsShowing)
    {
      return new AdvisorBase[0];
    }

    var advisors_all = AdvisorManager.get_advisors(m_lineage_type, true);
    var advisors = new System.Collections.Generic.List<AdvisorBase>(advisors_all.Count);

    for(int i = 0; i < advisors_all.Count; i++)
    {
      AdvisorBase advisor = advisors_all[i];

      // Only unlocked advisors that are not already active in this lineage can be picked.
      if(advisor.IsUnlocked && !AdvisorManager.is_active(advisor, m_lineage_type))
      {
        advisors.Add(advisor);
      }
    }

    AdvisorBase[] data = advisors.ToArray();
    // The empty-state display is shown exactly when no advisor can be picked.
    NGUITools.SetActive(m_display_empty, data.Length == 0);

    return data;
  }

  protected override void on_show_start()
  {
    base.on_show_start();

    NGUITools.SetActive(m_display_lineage_select, KingdomManager.get_max_kingdom_unlocked(LineageType.Space) != KingdomType.Invalid);
    // This reads activeSelf of the lineage display that was set on the line above, so the two
    // displays are always opposites.
    NGUITools.SetActive(m_display_no_lineage_select, !m_display_lineage_select.activeSelf);

    // The toggles are synced with the saved sort: the saved type shows its direction, and all
    // others are cleared.
    for(int i = 0; i < m_toggles_sort.Length; i++)
    {
      if(m_toggles_sort[i].SortType == AdvisorSortType)
      {
        m_toggles_sort[i].State = AdvisorSortAscending;
      }
      else
      {
        m_toggles_sort[i].State = null;
      }
    }

    refresh();
  }

  #endregion

  #region Private Methods

  private void invoke_show(LineageType lineage_type, int selected_slot, PerkType perk_type, params object[] args)
  {
    // The perk type is stored before the checks, so a rejected call still replaces any earlier
    // one.
    m_advisor_sort_perk_type = perk_type;

    if(lineage_type == LineageType.Invalid)
    {
      return;
    }

    if(selected_slot < 0 || selected_slot > 3)
    {
      return;
    }

    var old_lineage_type = m_lineage_type;
    m_lineage_type = lineage_type;

    select_advisor_slot(selected_slot);

    // A lineage change while the screen is already showing refreshes in place and plays the show
    // animation. Otherwise, for example on the first show, the base show runs.
    if(lineage_type != old_lineage_type && IsShowing)
    {
      refresh();
      m_animation_show.Play();
    }
    else
    {
      base.show(args);
    }
  }

  private void refresh_text()
  {
    int num_slots_purchased, num_slots;
    // The counts come back through out parameters and are shown as purchased slots out of total
    // slots.
    AdvisorManager.get_num_advisors_unlocked(m_lineage_type, true, out num_slots_purchased, out num_slots);
    var next_lineage_type = get_next_lineage_type();

    UIHelper.set_progress(m_label_advisor_count, num_slots_purchased, num_slots);
    UIHelper.set_value(m_label_title, StringDefinitions.TITLE_ADVISOR_SELECTION[m_lineage_type]);
    // When there is no next lineage, the label is set to an empty string.
    UIHelper.set_value(m_label_next_lineage, next_lineage_type != LineageType.Invalid ? StringDefinitions.LABEL_VIEW_ADVISORS[next_lineage_type] : string.Empty);
    UIHelper.set_value(m_label_advisors, StringDefinitions.PHRASE_ADVISORS_TYPE[m_lineage_type]);
    UIHelper.set_percent(m_label_passive_bonus_total, AdvisorManager.get_passive_income_bonus(m_lineage_type));
  }

  private void populate_scroll_view()
  {
    var data = fetch_data();
    // fetch_data in this class returns an AdvisorBase array, so the cast holds. The array is
    // sorted in place before the rebuild.
    sort_advisors(data as AdvisorBase[]);
    m_scrollable_base.rebuild(data);
  }

  private void populate_advisor_widget()
  {
    if(m_widget_advisor_selected == null)
    {
      return;
    }

    var advisor = AdvisorManager.get_active_advisor(m_lineage_type, m_selected_slot);
    m_widget_advisor_selected.populate(advisor);
  }

  private void sort_advisors(AdvisorBase[] advisors)
  {
    // The comparator reads the perk type, and the reset that follows makes a perk sort apply once.
    // For example, show(lineage, 0, perk) sorts by that perk on the refresh, and a later toggle
    // click sorts with Invalid.
    Array.Sort(advisors, (x, y) => { return AdvisorBase.compare(x, y, AdvisorSortType, m_advisor_sort_perk_type, AdvisorSortAscending); });
    m_advisor_sort_perk_type = PerkType.Invalid;
  }

  private void select_advisor_slot(int slot)
  {
    m_selected_slot = slot;
    populate_advisor_widget();
    // The selected widget is filled with the slot's active advisor before its flavour text is
    // shown.
    m_widget_advisor_selected.show_flavor_text();

    if(on_advisor_slot_selected_event != null)
    {
      on_advisor_slot_selected_event(m_selected_slot);
    }
  }

  private LineageType get_next_lineage_type()
  {
    // The lineages cycle. Earth goes to Space if Space is unlocked, otherwise to Invalid. Space
    // goes to Jungle if Jungle is unlocked, otherwise back to Earth. Jungle goes to Earth, and any
    // other value goes to Invalid.
    switch(m_lineage_type)
    {
      case LineageType.Earth:
        return KingdomManager.is_lineage_unlocked(LineageType.Space) ? LineageType.Space : LineageType.Invalid;
      case LineageType.Space:
        return KingdomManager.is_lineage_unlocked(LineageType.Jungle) ? LineageType.Jungle : LineageType.Earth;
      case LineageType.Jungle:
        return LineageType.Earth;
    }

    return LineageType.Invalid;
  }

  private IEnumerator activate_advisor_coroutine(WidgetScrollableAdvisorSelection widget_advisor)
  {
    // Input stays disabled across both tween waits and is enabled again at the end.
    disable_input(this);

    var old_advisor = AdvisorManager.get_active_advisor(m_lineage_type, m_selected_slot);
    var new_advisor = widget_advisor.Data as AdvisorBase;

    SoundManager.play_sound(SoundType.UIAdvisorSwap);

    // The wait lasts as long as the longer of the two hide tweens.
    float delay = widget_advisor.play_hide_tweens();
    delay = Mathf.Max(delay, m_widget_advisor_selected.play_hide_tweens());
    yield return new WaitForSeconds(delay);

    // The chosen advisor's place in the list data is given to the outgoing advisor, so the list
    // keeps its length and order.
    int index = Array.IndexOf(m_scrollable_base.Data, new_advisor);
    m_scrollable_base.Data[index] = old_advisor;

    // Activation happens while both widgets are hidden, so they are refilled with the swapped
    // advisors before the show tweens play.
    AdvisorManager.activate_advisor(m_lineage_type, m_selected_slot, new_advisor);
    populate_advisor_widget();
    widget_advisor.populate(old_advisor);
    refresh_text();

    // The flavour text returns only after the longer show tween has finished.
    delay = widget_advisor.play_show_tweens();
    delay = Mathf.Max(delay, m_widget_advisor_selected.play_show_tweens());
    yield return new WaitForSeconds(delay);
    m_widget_advisor_selected.show_flavor_text();

    enable_input(this);
  }

  #endregion
}
