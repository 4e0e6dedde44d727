/// <summary>
/// Shows a pooled 3D building model inside a UI anchor, moving it onto the anchor's layer while it
/// is displayed. populate releases any earlier model and creates the new one, and set_palette then
/// restyles the current model until the next populate.
/// </summary>
public class WidgetWorldObjectBuilding : UnityEngine.MonoBehaviour {
	[UnityEngine.SerializeField]
	private UnityEngine.Transform m_world_object_anchor;
	
	private WorldObjectBuilding m_world_object_building;
	
	private int m_layer_default;
	
	private BuildingBase m_building;
	
	public void populate(BuildingBase building) {
		m_building = building;
		
		// Restores the model's original layer before pooling it, so that its next world use
		// renders correctly. Populating again returns the earlier model before taking a new one.
		if (m_world_object_building != null) {
			NGUITools.SetLayer(m_world_object_building.gameObject, m_layer_default);
			
			m_world_object_building.return_to_pool();
			m_world_object_building = null;
		}
		if (building != null) {
			m_world_object_building = ResourceManager.create<WorldObjectBuilding>(building.WorldObjectID, m_world_object_anchor);
			
			// Recorded before the layer change so the release step above can restore it.
			m_layer_default = m_world_object_building.gameObject.layer;
			
			m_world_object_building.gameObject.SetActive(true);
			NGUITools.SetLayer(m_world_object_building.gameObject, m_world_object_anchor.gameObject.layer);
			
			// Franchises use their active palette; every other building type uses the default.
			PaletteType palette = building.BuildingType == BuildingType.Franchise ? (building as BuildingFranchise).ActivePalette : PaletteType.Default;
			m_world_object_building.set_visual(building.VisualTier, palette);
		}
	}
	
	public void set_palette(PaletteType palette_type) {
		// Does nothing until populate has been given a non-null building.
		if (m_building != null && m_world_object_building != null) {
			m_world_object_building.set_visual(m_building.VisualTier, palette_type);
		}
	}
}
