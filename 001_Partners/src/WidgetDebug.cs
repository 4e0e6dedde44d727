using UnityEngine;

/// <summary>
/// Developer overlay on the HUD: frame rate and game date. Only debug builds create it.
/// </summary>
public class WidgetDebug : MonoBehaviour
{
	#region Fields

	[SerializeField] private UILabel m_label_info;

	private FPSCounter m_fps_counter;

	#endregion

	#region Public Methods

	public void init()
	{
		if (m_fps_counter == null)
		{
			m_fps_counter = gameObject.AddComponent<FPSCounter>();
		}

		NGUITools.SetActive(gameObject, true);
	}

	public void toggle_visibility()
	{
		NGUITools.SetActive(gameObject, !gameObject.activeSelf);
	}

	#endregion

	#region Unity

	private void Update()
	{
		if (m_fps_counter == null) { return; }

		UIHelper.set_value(m_label_info, string.Format("FPS {0:0} (avg {1:0})\n{2}", m_fps_counter.FPS, m_fps_counter.AverageFPS, Main.Date));
	}

	#endregion
}
