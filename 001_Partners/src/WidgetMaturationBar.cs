/*
 * Shows the income of a purchased franchise building. Timed franchises get a bar that fills as
 * maturation nears plus a countdown label; constant franchises get a per-second income label and a
 * scrolling texture bar. refresh sets visibility, labels and the timer coroutine. refresh_palette
 * recolours from the palette entry matching the franchise's ActivePalette. Update animates the bar
 * each frame while on screen. Static building and franchise events re-run these only for the bound
 * franchise.
 */
using UnityEngine;

public class WidgetMaturationBar : MonoBehaviour
{
	#region Class Definitions
	/// <summary>
	/// One serialized colour set per PaletteType. The Constant colours are used for constant-income
	/// franchises.
	/// </summary>
	[System.Serializable]
	private class Palette
	{
		[SerializeField] private PaletteType m_palette_type = PaletteType.Invalid;
		[SerializeField] private Color m_background = Color.white;
		[SerializeField] private Color m_background_stroke = Color.white;
		[SerializeField] private Color m_label_income = Color.white;
		[SerializeField] private Color m_label_income_constant = Color.white;
		[SerializeField] private Color m_progress_bar = Color.white;
		[SerializeField] private Color m_progress_bar_constant = Color.white;
		[SerializeField] private Color m_progress_bar_glow = Color.white;

		public PaletteType PaletteType { get { return m_palette_type; } }
		public Color Background { get { return m_background; } }
		public Color BackgroundStroke { get { return m_background_stroke; } }
		public Color LabelIncome { get { return m_label_income; } }
		public Color LabelIncomeConstant { get { return m_label_income_constant; } }
		public Color ProgressBar { get { return m_progress_bar; } }
		public Color ProgressBarConstant { get { return m_progress_bar_constant; } }
		public Color ProgressBarGlow { get { return m_progress_bar_glow; } }
	}
	#endregion

	/// <summary>
	/// The timer display appears only when Maturation or SecondsUntilMature exceeds one second.
	/// With both at 0.5 it stays hidden.
	/// </summary>
	private const float DISPLAY_TIMER_THRESHOLD = 1f;

	#region Variables
	[SerializeField] private UISprite m_background;
	[SerializeField] private UISprite m_background_stroke;
	[SerializeField] private GameObject[] m_displays_timer;
	[SerializeField] private UILabel m_label_income;
	[SerializeField] private UILabel m_label_timer;
	[SerializeField] private UISprite m_progress_bar_income;
	[SerializeField] private UITexture m_progress_bar_constant;
	[SerializeField] private UITexture m_progress_bar_glow;
	[SerializeField] private float m_constant_scroll_speed;
	[SerializeField] private Palette[] m_palettes;
	private BuildingFranchise m_franchise;
	private Coroutine m_timer_coroutine;
	private Transform m_transform;
	/// <summary>
	/// Set by populate and show_bar. It governs only the income and constant bars, not the labels.
	/// </summary>
	private bool m_is_bar_visible = false;
    #endregion

    #region Properties
    /// <summary>
    /// Update skips all work unless this is true: active in the hierarchy with world y between -1
    /// and 1.
    /// </summary>
    public bool IsOnScreen { get { return gameObject.activeInHierarchy && m_transform.position.y >= -1f && m_transform.position.y <= 1f; } }
	#endregion

	/// <summary>
	/// A null franchise hides the widget. Otherwise the bar is made visible and both the state and
	/// colours are redrawn.
	/// </summary>
	public void populate(BuildingFranchise franchise)
	{
		m_franchise = franchise;
		if (m_franchise == null)
		{
			NGUITools.SetActive(this, false);
			return;
		}

		m_is_bar_visible = true;
		refresh();
		refresh_palette();
	}

	public void show_bar(bool visible)
	{
		m_is_bar_visible = visible;
		refresh();
	}

	#region Callbacks
	private void refresh()
	{
		// An unpurchased franchise hides the whole widget, not just the bar.
		if (m_franchise == null || !m_franchise.IsPurchased)
		{
			NGUITools.SetActive(this, false);
			return;
		}
		else
		{
			NGUITools.SetActive(this, true);
			NGUITools.SetActive(m_progress_bar_income, m_is_bar_visible);
		}

		if (m_franchise.IsConstant)
		{
			NGUITools.SetActive(m_displays_timer, false);
			NGUITools.SetActive(m_progress_bar_constant, m_is_bar_visible);
			// A constant franchise has no maturation, so its income bar is drawn full.
			m_progress_bar_income.fillAmount = 1f;

			// Stops the countdown, since constant franchises show no timer.
			if (m_timer_coroutine != null)
			{
				StopCoroutine(m_timer_coroutine);
				m_timer_coroutine = null;
			}

			UIHelper.set_loc(m_label_income, "LABEL_INCOME_PER_SECOND", StringDefinitions.build_string(m_franchise.CurrencySoftType, m_franchise.IncomePerSecond));
		}
		else
		{
			NGUITools.SetActive(m_progress_bar_constant, false);
			NGUITools.SetActive(m_displays_timer, System.Math.Max(m_franchise.Maturation, m_franchise.SecondsUntilMature) > DISPLAY_TIMER_THRESHOLD);
			UIHelper.set_value(m_label_income, m_franchise.CurrencySoftType, m_franchise.Income);

			// Starts at most one timer, and only when the label exists and is active in the
			// hierarchy.
			if (m_timer_coroutine == null && m_label_timer != null && m_label_timer.gameObject.activeInHierarchy)
				m_timer_coroutine = StartCoroutine(timer_coroutine());
		}
	}

	private void refresh_palette()
	{
		// Does nothing with no franchise or no palettes.
		if (m_franchise == null || m_palettes.Length == 0)
			return;

		Palette palette = null;
		// A linear scan in which the last matching entry wins. With no match the colours are left
		// as they are.
		for (int i = 0; i < m_palettes.Length; ++i)
		{
			if (m_palettes[i].PaletteType == m_franchise.ActivePalette)
				palette = m_palettes[i];
		}

		if (palette == null)
			return;

		if (m_background != null)
			m_background.color = palette.Background;

		if (m_background_stroke != null)
			m_background_stroke.color = palette.BackgroundStroke;

		if (m_background_stroke != null)
			m_background_stroke.color = palette.BackgroundStroke;

		if (m_label_income != null)
			m_label_income.color = m_franchise.IsConstant ? palette.LabelIncomeConstant : palette.LabelIncome;

		if (m_progress_bar_income != null)
			m_progress_bar_income.color = palette.ProgressBar;

		if (m_progress_bar_constant != null)
			m_progress_bar_constant.color = palette.ProgressBarConstant;

		if (m_progress_bar_glow != null)
			m_progress_bar_glow.color = palette.ProgressBarGlow;
	}
	#endregion

	#region Event Handlers
	/// <summary>
	/// Runs until stopped, refreshing the countdown once per UIManager.WAIT_FOR_TIMER.
	/// </summary>
	private System.Collections.IEnumerator timer_coroutine()
	{
		while (true)
		{
			UIHelper.set_timer(m_label_timer, m_franchise.SecondsUntilMature);
			yield return UIManager.WAIT_FOR_TIMER;
		}
	}

	private void on_building_upgraded_listner(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
	{
		// An upgrade or rebuild can change both the income mode and the palette, so both redraws
		// run.
		if (building == m_franchise)
		{
			refresh();
			refresh_palette();
		}
	}

	private void on_building_rebuild_listener(BuildingBase building)
	{
		if (building == m_franchise)
		{
			refresh();
			refresh_palette();
		}
	}

	private void on_franchise_income_changed_listener(BuildingFranchise building)
	{
		// Income and maturation changes only affect the labels and bars, not colours.
		if (building == m_franchise)
			refresh();
	}

	private void on_franchise_maturation_changed_listener(BuildingFranchise building)
	{
		if (building == m_franchise)
			refresh();
	}

	private void on_franchise_palette_changed_listener(BuildingFranchise building, PaletteType palette_previous, PaletteType palette_current)
	{
		if (building == m_franchise)
			refresh_palette();
	}
    #endregion

    #region Overrides 
    private void Update()
    {
        if (m_franchise == null || !IsOnScreen)
            return;

        if (!m_franchise.IsConstant)
        {
            // Fill is the elapsed fraction of maturation. With Maturation 60 and
            // SecondsUntilMature 15, fill is 1 - 0.25 = 0.75.
            m_progress_bar_income.fillAmount = 1f - (float)(m_franchise.SecondsUntilMature / m_franchise.Maturation);
        }
        else if (Mathf.Abs(m_constant_scroll_speed) > float.Epsilon)
        {
            Rect uv_rect = m_progress_bar_constant.uvRect;
            uv_rect.x += m_constant_scroll_speed * Time.deltaTime;
            // Wraps the UV offset back into 0..1 so it never grows without bound; for example,
            // 0.98 + 0.05 = 1.03 becomes 0.03.
            if (uv_rect.x < 0f)
                uv_rect.x += 1f;
            else if (uv_rect.x > 1f)
                uv_rect.x -= 1f;

            m_progress_bar_constant.uvRect = uv_rect;
        }
    }

    private void OnEnable()
    {
        // Unity stops coroutines when an object is deactivated, so the stale handle is cleared to
        // let refresh start a new timer.
        m_timer_coroutine = null;
        refresh();
        refresh_palette();
    }
    #endregion
    #region Initialization
    /// <summary>
    /// Listeners are added here and removed in OnDestroy.
    /// </summary>
    private void Awake()
	{
		// The transform is cached for IsOnScreen. Because subscriptions last until OnDestroy,
		// events for the bound franchise still reach a disabled bar, and refresh can re-enable it.
		m_transform = transform;
		BuildingBase.on_building_rebuild_event					+= on_building_rebuild_listener;
		BuildingBase.on_building_upgraded_event					+= on_building_upgraded_listner;
		BuildingFranchise.on_franchise_income_changed_event		+= on_franchise_income_changed_listener;
		BuildingFranchise.on_franchise_maturation_changed_event	+= on_franchise_maturation_changed_listener;
		BuildingFranchise.on_franchise_palette_changed_event	+= on_franchise_palette_changed_listener;
	}

	private void OnDestroy()
	{
		BuildingBase.on_building_rebuild_event					-= on_building_rebuild_listener;
		BuildingBase.on_building_upgraded_event					-= on_building_upgraded_listner;
		BuildingFranchise.on_franchise_income_changed_event		-= on_franchise_income_changed_listener;
		BuildingFranchise.on_franchise_maturation_changed_event	-= on_franchise_maturation_changed_listener;
		BuildingFranchise.on_franchise_palette_changed_event	-= on_franchise_palette_changed_listener;
	}
	#endregion
}
