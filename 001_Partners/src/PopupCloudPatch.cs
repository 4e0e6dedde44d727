/*
 * Shows a cloud patch message and the resource changes it brings. On claim it loads the patch and
 * plays fly-off effects before closing. show_if_pending opens it only when CloudPatchHandler holds
 * at least one change. Awake collects the change widgets in sorted order, and on_show_start gives
 * each the change at its own index.
 */
using System;
using System.Collections;
using UnityEngine;

public class PopupCloudPatch : PopupBase
{
    public static event Action<double> on_claim_click_event;

    [SerializeField] UILabel m_label_message;

    WidgetPlayerResourceChangeData[] m_widgets;

    /// <!-- Public Static Methods -->
    public static bool show_if_pending()
    {
        // A null or empty change list means there is nothing to show, so false is returned.
        if (CloudPatchHandler.PlayerResourceChangeData == null
            || CloudPatchHandler.PlayerResourceChangeData.Count == 0)
            return false;

        PopupManager.show<PopupCloudPatch>();
        return true;
    }

    /// <!-- Event Handlers -->
    public void on_claim_click()
    {
        StartCoroutine(claim_coroutine());
    }

    /// <!-- PopupBase -->
    protected override void on_show_start()
    {
        base.on_show_start();

        UIHelper.set_value(m_label_message, CloudPatchHandler.MessageToUser);

        var player_resource_change_datas = CloudPatchHandler.PlayerResourceChangeData;
        if (player_resource_change_datas == null)
            return;

        for (int i = 0; i < m_widgets.Length; ++i)
            m_widgets[i].populate(player_resource_change_datas.value_or_default(i), false);
    }

    /// <!-- Private Methods -->
    IEnumerator claim_coroutine()
    {
        // Input stays blocked until the popup closes, so claim cannot start twice through input.
        disable_input(this);

        CloudPatchHandler.load();

        float delay = 0;
        float delay_step = 0.25f;
        float total_duration = 0;

        for (int i = 0; i < m_widgets.Length; ++i)
        {
            // Only widgets that report a positive duration push the next one 0.25 s later. For
            // example, durations 1.0, 0 and 1.0 get start delays 0, 0.25 and 0.25, and the wait is
            // 1.0 s.
            float duration = m_widgets[i].show_flyoffs(delay);

            if (duration > 0)
                delay += delay_step;

            total_duration = Mathf.Max(duration, total_duration);
        }

        // Waits for the longest duration any widget reported, then closes.
        yield return new WaitForSeconds(total_duration);

        dismiss();
    }

    #region MonoBehaviour functions
    protected override void Awake()
    {
        base.Awake();
        m_widgets = GameHelper.get_sorted_component_list<WidgetPlayerResourceChangeData>(this);
    }
    #endregion
}
