/*
 * Base for tutorial steps that lift an existing UI widget into the tutorial's interaction object
 * so it renders on that object's layer, then put it back. Subclasses supply the widget through
 * fetch_widget_transform. position_interaction moves the interaction to the widget's screen
 * position and reparents the widget under it. Both dismissal and tombstoning restore the saved
 * parent and that parent's layer.
 */
using UnityEngine;


public abstract class TutorialInteractionHighlight : TutorialBase
{
    protected Transform m_widget_parent_default; // we need this to reference the original parent of the widget
    protected Transform m_widget_transform; //transform of the widget object we are flagging

    protected WidgetMapBuildingInfo m_widget_map_building_info;

    protected abstract Transform fetch_widget_transform();

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        revert_interaction();
    }

    protected override void position_interaction()
    {
        base.position_interaction();

        m_widget_transform = fetch_widget_transform();

        // With no widget to highlight, the tutorial step is dismissed instead of positioning an
        // empty interaction.
        if (m_widget_transform == null)
        {
            dismiss();
            return;
        }

        m_interaction.transform.position = GameHelperTycoon.screen_position(m_widget_transform);
        // The original parent is saved before reparenting so revert_interaction can restore it.
        // MarkParentAsChanged lets the NGUI widgets pick up their new panel after the move.
        m_widget_parent_default = m_widget_transform.parent;
        m_widget_transform.parent = m_interaction.transform;
        NGUITools.SetLayer(m_widget_transform.gameObject, m_interaction.gameObject.layer);
        NGUITools.MarkParentAsChanged(m_widget_transform.gameObject);
    }

    protected void fetch_widget_upgrade_info(WidgetMapSocket socket)
    {
        if (socket == null)
            return;

        // Stores the socket's building info and restores buttons on both the info widget and the
        // socket before refreshing the upgrade info; a null socket changes nothing.
        m_widget_map_building_info = socket.WidgetMapBuildingInfo;

        UIHelper.restore_buttons(socket.WidgetMapBuildingInfo);
        UIHelper.restore_buttons(socket);
        m_widget_map_building_info.refresh_upgrade_info();
    }

    protected override void on_tombstone()
    {
        base.on_tombstone();

        revert_interaction();
    }

    private void revert_interaction()
    {
        // Does nothing when position_interaction captured no widget.
        if (m_widget_transform == null)
            return;

        m_widget_transform.parent = m_widget_parent_default;
        NGUITools.SetLayer(m_widget_transform.gameObject, m_widget_parent_default.gameObject.layer);
        NGUITools.MarkParentAsChanged(m_widget_transform.gameObject);
    }
}
