/*
 * Builds an index-to-float table from inspector data: manual entries first, then multiplier ranges
 * that extend values geometrically. get_value returns 0 for any index missing from the table.
 */
using System.Collections.Generic;
using UnityEngine;

public class IndexBasedFloat : MonoBehaviour
{
	[SerializeField]
	private List<DefinitionManual> m_manual_definitions;
	[SerializeField]
	private List<DefinitionMultiplier> m_multiplier_definitions;
	
	private Dictionary<int, float> m_table;
	
	[System.Serializable]
	private class DefinitionManual
	{
		[SerializeField]
		private int m_index;
		[SerializeField]
		private float m_value;
		
		public int Index { get { return m_index; } }
		public float Value { get { return m_value; } }
	}
	
	[System.Serializable]
	private class DefinitionMultiplier
	{
		[SerializeField]
		private int m_start;
		[SerializeField]
		private int m_end;
		[SerializeField]
		private float m_multiplier;
		
		public int Start { get { return m_start; } }
		public int End { get { return m_end; } }
		public float Multiplier { get { return m_multiplier; } }
	}
	
	public float get_value(int index)
	{
		float result = 0;
		m_table.TryGetValue(index, out result);
		return result;
	}
	
	public void setup()
	{
		// Sorting by Start lets a later range build on the last value of an earlier range.
		m_multiplier_definitions.Sort((DefinitionMultiplier x, DefinitionMultiplier y) => { return x.Start.CompareTo(y.Start); });
		m_table = new Dictionary<int, float>();
		foreach(DefinitionManual manual in m_manual_definitions)
		{
			// The first manual entry for an index wins, and later duplicates are ignored.
			if(m_table.ContainsKey(manual.Index)) continue;
			m_table[manual.Index] = manual.Value;
		}
		
		foreach(DefinitionMultiplier multiplier in m_multiplier_definitions)
		{
			// Each unset index takes the previous index's value times the multiplier. For example,
			// manual 0 = 10 with range 1..3 at x2 gives 20, 40 and 80. A gap at i - 1 leaves i
			// unset.
			for(int i = multiplier.Start;i <= multiplier.End;i++)
			{
				if(m_table.ContainsKey(i)) continue;
				float previous_value = 0;
				if(!m_table.TryGetValue(i - 1, out previous_value)) continue;
				m_table[i] = previous_value * multiplier.Multiplier;
			}
		}
	}
	
	private void Awake()
	{
		setup();
	}
}
