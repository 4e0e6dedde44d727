// Stand-in for the Unity engine: the project's layer names. The built-in layers keep their
// numbers; a game layer gets the next free number (from 8) the first time it is named.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int index = s_names.IndexOf(layerName);
			if (index >= 0) return index;
			if (s_names.Count >= 32) return -1;
			s_names.Add(layerName);
			return s_names.Count - 1;
		}
	}
}
