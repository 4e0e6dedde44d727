/*
 * On enable, shows only the display whose index equals the active lineage's numeric value.
 */
using UnityEngine;

public class WidgetShopLineageCurrency : MonoBehaviour
{
	[SerializeField] private GameObject[] m_displays_lineage = null;

	private void OnEnable()
	{
		for (int i = 0; i < m_displays_lineage.Length; i++) { NGUITools.SetActive(m_displays_lineage[i], (int) KingdomManager.ActiveLineage == i); }
	}
}
