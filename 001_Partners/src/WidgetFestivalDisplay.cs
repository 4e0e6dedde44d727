using System;
using UnityEngine;

/// <summary>
/// Shows the display set of the running festival, and hides them all when no festival runs.
/// </summary>
public class WidgetFestivalDisplay : MonoBehaviour
{
	#region Fields

	[SerializeField] private FestivalDisplay[] m_displays = new FestivalDisplay[0];

	#endregion

	#region Public Methods

	// Returns true when a festival display is shown.
	public bool show()
	{
		FestivalType festival_type = FestivalManager.IsAvailable ? FestivalManager.ActiveFestival : FestivalType.Invalid;
		bool is_shown = false;

		for (int i = 0; i < m_displays.Length; ++i)
		{
			FestivalDisplay display = m_displays[i];
			if (display == null) { continue; }

			bool is_match = festival_type != FestivalType.Invalid && display.FestivalType == festival_type;
			NGUITools.SetActive(display.Displays, is_match);
			is_shown |= is_match;
		}

		return is_shown;
	}

	#endregion

	#region Classes

	[Serializable]
	private class FestivalDisplay
	{
		[SerializeField] GameObject[] m_displays = new GameObject[0];
		[SerializeField] FestivalType m_festival_type = FestivalType.Invalid;

		public FestivalType FestivalType { get { return m_festival_type; } }
		public GameObject[] Displays { get { return m_displays; } }
	}

	#endregion
}
