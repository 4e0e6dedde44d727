/*
 * Shows one advisor as a list item, or the empty display when there is none. The typed populate
 * stores the advisor and its visibility, returns any previous portrait to its pool, attaches a new
 * portrait and then calls refresh for the name, level and stars. A hidden advisor gets a
 * black-tinted portrait with effects off, no stars, and a name taken from name_key when one is
 * given. The show and hide tweens report how long they take, so callers can wait for them.
 */
using UnityEngine;

/// <summary>
/// One advisor: portrait, name, rarity stars and flavour text. A null advisor shows the empty display.
/// </summary>
public class WidgetScrollableAdvisor : WidgetScrollable
{
	#region Enums

	public enum PortraitVisibility
	{
		Visible,
		Hidden,
	}

	#endregion

	#region Fields

	[SerializeField] protected Animation m_animation;
	[SerializeField] private Transform m_portrait_attach;
	[SerializeField] private GameObject m_display_advisor;
	[SerializeField] private GameObject m_display_empty;
	[SerializeField] private GameObject[] m_icons_star = new GameObject[0];
	[SerializeField] private UILabel m_label_name;
	[SerializeField] private UILabel m_label_level;
	[SerializeField] private UILabel m_label_flavor_text;
	[SerializeField] private UITweener[] m_tweens_show = new UITweener[0];
	[SerializeField] private UITweener[] m_tweens_hide = new UITweener[0];

	private AdvisorBase m_advisor;
	private AdvisorPortrait m_portrait;
	/// <summary>
	/// Stays Visible unless the typed populate is given another value.
	/// </summary>
	private PortraitVisibility m_visibility = PortraitVisibility.Visible;
	private string m_name_key;

	#endregion

	#region Properties

	public override ISortable Data { get { return m_advisor; } }

	/// <summary>
	/// Without a set attach point, the portrait hangs on this widget's own transform.
	/// </summary>
	public Transform PortraitAttach { get { return m_portrait_attach != null ? m_portrait_attach : transform; } }

	#endregion

	#region Public Methods

	public override void populate(object data)
	{
		// Anything that is not an advisor becomes null, which shows the empty display.
		populate(data as AdvisorBase);
	}

	// A hidden portrait shows the advisor's silhouette; name_key then replaces its name.
	public void populate(AdvisorBase advisor, PortraitVisibility visibility = PortraitVisibility.Visible, string name_key = null)
	{
		m_advisor = advisor;
		m_visibility = visibility;
		m_name_key = name_key;

		// The old portrait goes back to its pool before a new one is attached, so a widget never
		// holds two, even when it is repopulated with the same advisor.
		if (m_portrait != null)
		{
			m_portrait.return_to_pool();
			m_portrait = null;
		}

		NGUITools.SetActive(m_display_advisor, m_advisor != null);
		NGUITools.SetActive(m_display_empty, m_advisor == null);
		// Flavour text is hidden on every populate until show_flavor_text turns it on.
		NGUITools.SetActive(m_label_flavor_text, false);

		if (m_advisor != null)
		{
			// The attach may give null; the portrait steps are then skipped.
			m_portrait = UIHelper.attach_advisor_portrait(PortraitAttach, m_advisor);
			if (m_portrait != null)
			{
				m_portrait.show_body(true);
				m_portrait.set_tint(m_visibility == PortraitVisibility.Hidden ? Color.black : Color.white);
				m_portrait.enable_effects(m_visibility == PortraitVisibility.Visible);
			}
		}

		refresh();
	}

	public override void refresh()
	{
		if (m_advisor == null)
		{
			// With no advisor, only the stars change; the name and level labels keep their old
			// text.
			NGUITools.SetActive(m_icons_star, false);
			return;
		}

		bool is_hidden = m_visibility == PortraitVisibility.Hidden;
		// name_key replaces the advisor's name only when the portrait is hidden and the key is not
		// empty.
		UIHelper.set_value(m_label_name, is_hidden && !string.IsNullOrEmpty(m_name_key) ? Localization.Get(m_name_key) : m_advisor.DisplayName);
		UIHelper.set_loc(m_label_level, "LABEL_LEVEL", m_advisor.Level.ToString());

		for (int i = 0; i < m_icons_star.Length; ++i)
		{
			// At most one star icon shows, the one whose index equals the rarity as an int: a
			// rarity of 2 lights icon 2 only, and a rarity past the array lights none.
			NGUITools.SetActive(m_icons_star[i], !is_hidden && i == (int)m_advisor.Rarity);
		}
	}

	public void show_portrait_body(bool show)
	{
		if (m_portrait != null)
		{
			m_portrait.show_body(show);
		}
	}

	public void show_flavor_text()
	{
		NGUITools.SetActive(m_label_flavor_text, m_advisor != null);
		if (m_advisor != null)
		{
			UIHelper.set_value(m_label_flavor_text, m_advisor.FlavorText);
		}
	}

	// Returns the seconds until the tweens finish.
	public float play_show_tweens(float delay = 0f)
	{
		return play_tweens(m_tweens_show, delay);
	}

	public float play_hide_tweens()
	{
		return play_tweens(m_tweens_hide, 0f);
	}

	public void reparent(Transform parent, bool reset_transform)
	{
		UIHelper.reparent(transform, parent, reset_transform);
	}

	#endregion

	#region Private Methods

	private float play_tweens(UITweener[] tweens, float delay)
	{
		// A delay of zero or less plays the tweens at once and returns the duration of what was
		// played.
		if (delay <= 0f)
		{
			return UIHelper.get_duration(UIHelper.play(tweens, true, true), true);
		}

		// Otherwise play is scheduled on this component, and the result adds the delay to the
		// tweens' duration: a delay of 0.5 with tweens of 0.3 seconds gives 0.8.
		GameHelper.wait_to_call(this, () => { UIHelper.play(tweens, true, true); }, delay);
		return delay + UIHelper.get_duration(tweens);
	}

	#endregion
}
