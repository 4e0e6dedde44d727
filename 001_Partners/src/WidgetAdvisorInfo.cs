/*
 * Widget that shows an advisor's name, passive level bonus and perk descriptions.
 */
using UnityEngine;

public class WidgetAdvisorInfo : WidgetFeatureInfo
{
	[SerializeField]
	private UILabel m_labels_advisor_name;

	[SerializeField]
	private UILabel m_labels_passive;

	[SerializeField]
	private UILabel[] m_labels_perk;

	public AdvisorBase Advisor
	{
		get;
		private set;
	}

	public void populate(AdvisorBase advisor)
	{
		Advisor = advisor;
		// A null advisor is stored but leaves every label as it was.
		if (Advisor == null)
		{
			return;
		}
		// Shows one label per perk at the advisor's level and hides spare labels. Perks beyond the
		// number of labels are not shown.
		for (int i = 0; i < m_labels_perk.Length; i++)
		{
			UILabel val = m_labels_perk[i];
			if (i < Advisor.Perks.Length)
			{
				NGUITools.SetActive(m_labels_perk[i], true);
				UIHelper.set_value(val, Advisor.Perks[i].get_description_verbose(Advisor.Level));
			}
			else
			{
				NGUITools.SetActive(m_labels_perk[i], false);
			}
		}
		UIHelper.set_value(m_labels_advisor_name, advisor.DisplayName);
		// Shows the level bonus as a percent, passing 1 as the last argument.
		UIHelper.set_percent(m_labels_passive, AdvisorManager.get_level_bonus(Advisor.Level), 1);
	}
}
