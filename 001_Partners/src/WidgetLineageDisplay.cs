/*
 * Shows the display objects that match a lineage, using the active lineage by default. If a
 * festival widget exists and its show returns true, the lineage displays are left untouched. It
 * refreshes on enable and, when a festival widget exists, on bundle loads and festival state
 * changes.
 */
using System;
using UnityEngine;

public class WidgetLineageDisplay : MonoBehaviour
{
    [SerializeField] WidgetFestivalDisplay m_widget_festival;
    /// <summary>
    /// Each entry pairs a lineage with its objects; null entries are skipped.
    /// </summary>
    [SerializeField] LineageDisplay[] m_displays;

    public void show()
    {
        show(KingdomManager.ActiveLineage);
    }
    public void show(LineageType lineage_type)
    {
        if(m_widget_festival != null && m_widget_festival.show())
        {
            return;
        }
        for(int i = 0; i < m_displays.Length; ++i)
        {
            LineageDisplay display = m_displays[i];
            if(display != null)
            {
                // Every entry is switched on or off, so only the matching entries stay active;
                // several entries may share one lineage.
                NGUITools.SetActive(display.Displays, display.LineageType == lineage_type);
            }
        }
    }
    public void hide()
    {
        for(int i = 0; i < m_displays.Length; ++i)
        {
            LineageDisplay display = m_displays[i];
            if(display != null)
            {
                // Hides every lineage entry but leaves the festival widget alone.
                NGUITools.SetActive(display.Displays, false);
            }
        }
    }

    private void on_bundle_load_succeeded_event(string bundle_id, AssetBundle bundle)
    {
        show();
    }
    private void on_festival_state_changed_listener()
    {
        show();
    }
    private void OnEnable()
    {
        show();
    }
    /// <summary>
    /// Listeners are added only when a festival widget exists, since they only matter for its
    /// state. They are added in Awake and removed in OnDestroy.
    /// </summary>
    private void Awake()
    {
        if(m_widget_festival != null)
        {
            DownloadManager.on_bundle_load_succeeded_event += on_bundle_load_succeeded_event;
            FestivalManager.on_festival_state_changed_event += on_festival_state_changed_listener;
        }
    }
    private void OnDestroy()
    {
        // Runs even when Awake never subscribed; removing a handler that is not attached to a C#
        // event does nothing.
        DownloadManager.on_bundle_load_succeeded_event -= on_bundle_load_succeeded_event;
        FestivalManager.on_festival_state_changed_event -= on_festival_state_changed_listener;
    }

    [Serializable]
    private class LineageDisplay
    {
        [SerializeField] GameObject[] m_displays;
        /// <summary>
        /// Defaults to Invalid, so an unset entry shows only when show is called with
        /// LineageType.Invalid.
        /// </summary>
        [SerializeField] LineageType m_lineage_type = LineageType.Invalid;

        public LineageType LineageType { get { return m_lineage_type; } }

        public GameObject[] Displays { get { return m_displays; } }
    }
}
