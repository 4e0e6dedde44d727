/*
 * Keeps this object's renderers drawing one queue behind, one in front of or equal to a target.
 * The target is either an NGUI widget's draw call or a set of renderers. Awake caches this
 * object's renderers and either the target widget or the target's renderers. Update reads the
 * target queue, offsets it and writes it into the materials only when it changed from
 * m_last_queue.
 */
using UnityEngine;

/// <summary>
/// Modifies the RenderQueue of this object's renderers,
/// so they will render in front of, behind or equal to the target.
/// </summary>
[ExecuteInEditMode]
public class RenderQueueModifier : MonoBehaviour
{
    public static bool PreviewInEditor { get; set; }

    public enum QueuePosition
    {
        Back,
        Front,
        Equal,
    }

    [SerializeField] private GameObject m_target;

    [SerializeField] private QueuePosition m_type = QueuePosition.Front;

    [SerializeField] private bool m_use_instance_material;

    private Renderer[] m_renderers;
    private Renderer[] m_targets;
    /// <summary>
    /// When the target has a UIWidget its draw call queue is used, and m_targets stays unfilled.
    /// </summary>
    private UIWidget m_ui_widget;

    /// <summary>
    /// Reset to 0 on enable, so after re-enabling any non-zero queue is written again.
    /// </summary>
    private int m_last_queue;

    #region MonoBehaviour functions
    /// <summary>
    /// Runs in edit mode too, so it returns early while no target is set; m_renderers and
    /// m_targets are filled here when m_target was set after Awake ran.
    /// </summary>
    private void Update()
    {
        if (m_target == null)
        {
            return;
        }

        if (m_renderers == null)
        {
            Awake();
        }

        // In edit mode, queues are written only while PreviewInEditor is on.
        if (!Application.isPlaying && !PreviewInEditor)
        {
            return;
        }

        int queue = get_target_render_queue();
        // -1 means the widget has no draw call yet or no target renderer was usable, so nothing is
        // changed.
        if (queue < 0)
        {
            return;
        }

        if (m_type != QueuePosition.Equal)
        {
            // For example, a target queue of 3000 gives 3001 for Front and 2999 for Back.
            queue += m_type == QueuePosition.Front ? +1 : -1;
        }

        if (m_last_queue == queue)
        {
            return;
        }

        int length = m_renderers.Length;
        for (int i = 0; i < length; ++i)
        {
            Renderer renderer = m_renderers[i];
            if (renderer == null)
            {
                continue;
            }

            // Writing the shared material changes it for every renderer that shares it;
            // renderer.material gives this renderer its own instance instead.
            if (m_use_instance_material || renderer.sharedMaterial == null)
            {
                renderer.material.renderQueue = queue;
            }
            else
            {
                renderer.sharedMaterial.renderQueue = queue;
            }
        }

        m_last_queue = queue;
    }

    private int get_target_render_queue()
    {
        if (m_ui_widget != null)
        {
            return m_ui_widget.drawCall == null ? -1 : m_ui_widget.drawCall.renderQueue;
        }

        int queue = -1;

        int length = m_targets.Length;
        for (int i = 0; i < length; ++i)
        {
            Renderer renderer = m_targets[i];
            if (renderer == null)
            {
                continue;
            }

            if (m_use_instance_material)
            {
                // The highest queue among the target renderers is used; targets at 2000 and 3000
                // give 3000.
                queue = Mathf.Max(queue, renderer.material.renderQueue);
            }
            else
            {
                queue = Mathf.Max(queue, renderer.sharedMaterial != null ? renderer.sharedMaterial.renderQueue : renderer.material.renderQueue);
            }
        }

        return queue;
    }

    private void OnEnable()
    {
        m_last_queue = 0;
    }

    private void Awake()
    {
        if (m_target == null)
        {
            return;
        }

        m_renderers = GetComponentsInChildren<Renderer>(true);

        m_ui_widget = m_target.GetComponent<UIWidget>();
        if (m_ui_widget == null)
        {
            m_targets = m_target.GetComponentsInChildren<Renderer>(true);
        }
    }
    #endregion
}
