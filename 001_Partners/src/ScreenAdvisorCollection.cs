/*
 * Shows the advisor collection as a scrollable grid of rows. The sort type and direction are
 * persisted and chosen through tri-state toggles. On show, the screen sets the toggles from the
 * saved sort, fills the unlocked-count and passive-bonus labels and rebuilds the list. The sort
 * button stores the chosen toggle and rebuilds the list again. fetch_data copies the advisors,
 * sorts them, filters them and splits them into rows of m_num_columns. On dismiss, portraits of
 * locked or inactive advisors are unloaded, and dragging the list hides any open unavailable-info
 * widget.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// This file implements the ScreenAdvisorCollection class.
/// </summary>
public class ScreenAdvisorCollection : ScreenScrollable
{
    #region Member Variables

    private const string SAVE_KEY_SORT_TYPE = "ScreenAdvisorCollection::SortType";
    private const string SAVE_KEY_SORT_ASCENDING = "ScreenAdvisorCollection::SortAscending";

    [SerializeField] private UILabel m_label_advisor_count = null;
	[SerializeField] private UILabel m_label_passive_bonus_total = null;
	[SerializeField] private int m_num_columns = 0;
    [SerializeField] private WidgetAdvisorSortToggle[] m_toggles_sort = new WidgetAdvisorSortToggle[0];
    [SerializeField] private Transform m_widget_parent = null;

    /// <summary>
    /// Cache for the sort type: Invalid means not yet loaded, so the first get reads the saved
    /// value, which defaults to Owned.
    /// </summary>
    AdvisorSortType m_advisor_sort_type = AdvisorSortType.Invalid;

    #endregion




    #region Properties

    public AdvisorSortType AdvisorSortType
    {
        get
        {
            if (m_advisor_sort_type == AdvisorSortType.Invalid)
                m_advisor_sort_type = SaveSystem.get_enum(SAVE_KEY_SORT_TYPE, AdvisorSortType.Owned);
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
        // Not cached: every read goes to SaveSystem, and the default is ascending.
        get { return SaveSystem.get_bool(SAVE_KEY_SORT_ASCENDING, true); }
        set { SaveSystem.set_bool(SAVE_KEY_SORT_ASCENDING, value); }
    }

    #endregion



    #region Methods: Public - Button (Click)

    public void on_gacha_click()
    {
        dismiss();

        PopupManager.show<PopupAdvisorGacha>(UIShowSource.ScreebAdvisorCollectionButtonGetMore);
    }

    /// <summary>
    /// Template for 'sort type' button callback.
    /// </summary>
    public void on_sort_type_click()
    {
        // The current toggle supplies both the sort type and the direction; every other toggle is
        // reset to null. The list is rebuilt even when no toggle matches.
        for (int i = 0; i < m_toggles_sort.Length; ++i)
        {
            if (m_toggles_sort[i] == UIToggleTriState.Current)
            {
                AdvisorSortType = m_toggles_sort[i].SortType;
                AdvisorSortAscending = UIToggleTriState.Current.State.Value;
            }
            else m_toggles_sort[i].State = null;
        }

        m_scrollable_base.rebuild(fetch_data());
    }

    #endregion



    #region Methods: Public - OnData

    public void show_advisor_unavailable_info(WidgetScrollableAdvisorCollection widget)
    {
        AdvisorBase data = widget.Data as AdvisorBase;
        show_widget_unavailable_info(widget.PortraitAttach, data.DescriptionUnavailable, m_widget_parent);
    }

    #endregion



    #region Methods: Protected

    protected override void on_show_start()
    {
        base.on_show_start();

        for (int i = 0; i < m_toggles_sort.Length; ++i)
        {
            if (m_toggles_sort[i].SortType == AdvisorSortType)
                m_toggles_sort[i].State = AdvisorSortAscending;
            else
                m_toggles_sort[i].State = null;
        }

        int count = AdvisorManager.NumAdvisorsUnlocked;
        int total = AdvisorManager.Advisors.Count;
        UIHelper.set_progress(m_label_advisor_count, count, total);
		UIHelper.set_percent(m_label_passive_bonus_total, AdvisorManager.get_passive_income_bonus(KingdomManager.ActiveLineage), 0);

		m_scrollable_base.rebuild(fetch_data());
	}

	protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        // Portraits stay loaded only for advisors that are both unlocked and active; every other
        // advisor's portrait is released when the screen closes.
        for (int i = 0; i < AdvisorManager.Advisors.Count; ++i)
        {
            AdvisorBase advisor = AdvisorManager.Advisors[i];
            if(!advisor.IsUnlocked || !AdvisorManager.is_active(advisor))
            {
                ResourceManager.unload(advisor.PortraitID);
            }
        }
    }

    protected override ISortable[] fetch_data()
    {
        // If not showing, do no fetch. Resolves issue with visibility manager cleanup.
        if (!IsShowing || m_num_columns <= 0) return new ISortable[0];

        List<AdvisorBase> advisors = new List<AdvisorBase>(AdvisorManager.Advisors);
        // Sorting happens before filtering; RemoveAll keeps the relative order of the advisors it
        // leaves.
        sort_advisors(advisors);

        AdvisorUnlockType festival_unlock_type = AdvisorManager.get_unlock_type(FestivalManager.ActiveFestival, false);
        AdvisorUnlockType festival_unlock_type_gacha = AdvisorManager.get_unlock_type(FestivalManager.ActiveFestival, true);
        // A festival advisor stays only if it is unlocked, or if its unlock type matches the
        // active festival's normal or gacha unlock type; advisors with no festival are unaffected.
        advisors.RemoveAll(x => x.FestivalType != FestivalType.Invalid && !x.IsUnlocked && x.UnlockType != festival_unlock_type && x.UnlockType != festival_unlock_type_gacha);

        // Advisors unlocked through tournaments are hidden while tournaments are switched off.
        if (!ABVariables.TOURNAMENTS_AVAILABLE.Value) advisors.RemoveAll(x => x.UnlockType == AdvisorUnlockType.Tournament);

        int max_count = advisors.Count;
        // Rows round up: for example, 10 advisors in 4 columns give 3 rows, and the last row holds
        // 2.
        int row_count = Mathf.CeilToInt((float)max_count / (float)m_num_columns);
        WidgetScrollableAdvisorRow.WidgetData[] advisor_set = new WidgetScrollableAdvisorRow.WidgetData[row_count];

        for (int i = 0; i < row_count; ++i)
        {
            advisor_set[i] = new WidgetScrollableAdvisorRow.WidgetData(i, m_num_columns);

            for (int j = 0; j < m_num_columns; ++j)
            {
                // Row-major index; the break leaves the trailing slots of the last row unfilled.
                int index = i * m_num_columns + j;
                if (index >= max_count) break;
                advisor_set[i].Advisors[j] = advisors[index];
            }
        }
        
        return advisor_set;
    }

    private void sort_advisors(List<AdvisorBase> advisors)
    {
        // Descending order swaps the arguments passed to the same comparer instead of reversing
        // the list.
        if (AdvisorSortAscending)
            advisors.Sort((x, y) => { return AdvisorBase.compare(x, y, AdvisorSortType); });
        else
            advisors.Sort((x, y) => { return AdvisorBase.compare(y, x, AdvisorSortType); });
    }

    void on_drag_started_listener()
    {
        // The reference is dropped after hiding, so the next drag finds nothing to hide.
        if (m_widget_unavailable_info != null)
        {
            m_widget_unavailable_info.hide();
            m_widget_unavailable_info = null;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Subscribed once in Awake, so the handler stays attached across every show and dismiss.
        m_scrollable_base.OnDragStarted += on_drag_started_listener;
    }

    #endregion
}
