/*
 * Caches the UI, Map and MapSelected layer indices on first access, with -1 meaning not yet looked
 * up. A name NameToLayer cannot find returns -1, so that lookup repeats on every access.
 */
using UnityEngine;

public static class LayerDefinitions
{
	#region Static Variables
	private static int s_layer_map = -1;
	private static int s_layer_map_selected = -1;
	private static int s_layer_ui = -1;
	#endregion
	#region Properties
	public static int UI { get { if(s_layer_ui == -1) s_layer_ui = LayerMask.NameToLayer("UI"); return s_layer_ui; } }
	public static int Map { get { if(s_layer_map == -1) s_layer_map = LayerMask.NameToLayer("Map"); return s_layer_map; } }
	public static int MapSelected { get { if(s_layer_map_selected == -1) s_layer_map_selected = LayerMask.NameToLayer("MapSelected"); return s_layer_map_selected; } }
	#endregion
}
