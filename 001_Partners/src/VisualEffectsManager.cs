/*
 * Spawns pooled visual effects for a singleton: each public overload finds a resource id in one of
 * three inspector lists by effect type, lineage or maturation, and creates the effect from it
 * under a holding container at a position, optionally parented to a transform and moved to its
 * layer. Spawned effects are kept in a static list until their completion event or shutdown
 * returns them to the pool. setup registers the completion listener and shutdown removes it and
 * pools every live effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton to control the spawning of visual effects.
/// </summary>
public class VisualEffectsManager : MonoBehaviourSingleton<VisualEffectsManager>
{
	#region Properties	

	#region Member Variables	

	[SerializeField]
	private Transform m_temp_object_container = null;

	[SerializeField]
	private List<VisualEffecttAnimEventResourceID> m_resource_ids_anim_event = null;
	[SerializeField]
	private List<VisualEffectMaturationResourceID> m_resource_ids_maturation = null;
	[SerializeField]
	private List<VisualEffectResourceID> m_resource_ids_miscellaneous = null;
	
	/// <summary>
	/// Effects that spawned and have not yet been pooled; pool_all_visual_effects and
	/// return_to_pool depend on membership here.
	/// </summary>
	private static List<VisualEffectBase> s_spawned_visual_effects = new List<VisualEffectBase>(100);

	#endregion // Member Variables

	#endregion // Properties

	#region Methods

	#region Static Methods

	public static void setup()
	{
		add_listeners();
	}

	public static void shutdown()
	{
		remove_listeners();
		pool_all_visual_effects();
	}

	public static VisualEffectBase spawn_visual_effect_maturation(LineageType lineage_type, double maturation_time, Transform t)
	{
		// Takes the first entry in list order that matches the lineage and whose threshold is at
		// or below the time; for example with thresholds listed 100 then 50 and a time of 70, the
		// 50 entry is used. No match gives null, which the private overload turns into a null
		// result.
		VisualEffectMaturationResourceID resource_id = Data.m_resource_ids_maturation.Find(x => x.LineageType == lineage_type && maturation_time >= x.MaturationThreshold);
		return spawn_visual_effect(resource_id, t, 0f);
	}

	public static VisualEffectBase spawn_visual_effect(VisualEffectAnimEventType anim_event_type, Vector3 position)
	{
		VisualEffecttAnimEventResourceID resource_id = Data.m_resource_ids_anim_event.Find(x => x.VisualEffectType == anim_event_type);
		if (resource_id == null)
		{
			return null;
		}

		return spawn_visual_effect(resource_id.ResourceID, position, 0f);
	}

	public static VisualEffectBase spawn_visual_effect(VisualEffectType visual_effect_type, Transform t, float duration_override = 0f)
	{
		VisualEffectBase visual_effect = spawn_visual_effect(visual_effect_type, t.position, duration_override);
		if (visual_effect != null)
		{
			// The effect takes the target's layer, follows it as parent, and has its local
			// rotation reset to match the target.
			NGUITools.SetLayer(visual_effect.gameObject, t.gameObject.layer);
			visual_effect.Parent = t;
			visual_effect.transform.localRotation = Quaternion.identity;
		}

		return visual_effect;
	}

	public static VisualEffectBase spawn_visual_effect(VisualEffectType visual_effect_type, Vector3 position, float duration_override = 0f)
	{
		VisualEffectResourceID resource_id = Data.m_resource_ids_miscellaneous.Find(x => x.VisualEffectType == visual_effect_type);
		if (resource_id == null)
		{
			return null;
		}

		return spawn_visual_effect(resource_id.ResourceID, position, duration_override);
	}

	public static VisualEffectBase spawn_visual_effect(VisualEffectMaturationType visual_effect_type, Transform t, float duration_override = 0f)
	{
		VisualEffectMaturationResourceID resource_id = Data.m_resource_ids_maturation.Find(x => x.VisualEffectType == visual_effect_type);
		if (resource_id == null)
		{
			return null;
		}

		return spawn_visual_effect(resource_id, t, duration_override);
	}

	public override void editor_validate()
	{
		m_resource_ids_anim_event.ForEach(x =>
		{
			//Code block in case VisualEffecttAnimEventResourceID gets validation code.
		});

		m_resource_ids_maturation.ForEach(x =>
		{
			//Code block in case VisualEffectMaturationResourceID gets validation code.
		});

		m_resource_ids_miscellaneous.ForEach(x =>
		{
			//Code block in case VisualEffectResourceID gets validation code.
		});
	}

	private static VisualEffectBase spawn_visual_effect(VisualEffectMaturationResourceID resource_id, Transform t, float duration_override)
	{
		if (resource_id == null || t == null)
		{
			return null;
		}

		VisualEffectBase visual_effect = spawn_visual_effect(resource_id.ResourceID, t.position, duration_override);
		if (visual_effect != null)
		{
			NGUITools.SetLayer(visual_effect.gameObject, t.gameObject.layer);
			visual_effect.Parent = t;
			visual_effect.transform.localRotation = Quaternion.identity;
		}

		return visual_effect;
	}

	private static VisualEffectBase spawn_visual_effect(ResourceID resouce_id, Vector3 position, float duration_override = 0f)
	{
		// The effect is created under the holding container, then activated and moved to the given
		// position.
		VisualEffectBase visual_effect = ResourceManager.create<VisualEffectBase>(resouce_id, Data.m_temp_object_container);
		if (visual_effect == null)
		{
			Debug.LogWarning(string.Format("Failure to create Visual Effect for {0}. No VisualEffectBase script not found", resouce_id.ToString()));
			return null;
		}

		visual_effect.gameObject.SetActive(true);
		visual_effect.Position = position;
		// If the effect reports a failed spawn, null is returned and it is not tracked.
		if (!visual_effect.on_spawned(duration_override))
		{
			return null;
		}

		s_spawned_visual_effects.Add(visual_effect);

		return visual_effect;
	}

	private static void pool_all_visual_effects()
	{
		// Null entries are removed first because return_to_pool ignores null, which would leave
		// the head of the list in place and never end the loop.
		s_spawned_visual_effects.RemoveAll(x => x == null);
		while(s_spawned_visual_effects.Count > 0)
		{
			return_to_pool(s_spawned_visual_effects[0]);
		}
	}

	private static void return_to_pool(VisualEffectBase visual_effect)
	{
		if (visual_effect == null)
		{
			return;
		}

		visual_effect.gameObject.SetActive(false); //Optimization. 

		if (visual_effect.Parent != Data.m_temp_object_container)
		{
			// Reparenting back to the container is deferred through wait_to_call with no delay
			// rather than done here.
			wait_to_call(() => { reset_parent(visual_effect); }, 0f);
		}

		// An effect neither tracked here nor found in the resource pool is destroyed instead of
		// pooled.
		if (!s_spawned_visual_effects.Contains(visual_effect) && !ResourceManager.resource_exists_in_pool<VisualEffectBase>(visual_effect))
		{
			GameHelper.destroy_object(visual_effect);
			return;
		}

		s_spawned_visual_effects.Remove(visual_effect);
		ResourceManager.return_to_pool(visual_effect);
	}

	private static void reset_parent(VisualEffectBase visual_effect)
	{
		if (visual_effect != null)
		{
			visual_effect.Parent = Data.m_temp_object_container;
		}
	}

	static void add_listeners()
	{
		VisualEffectBase.on_visual_effect_complete_event += on_visual_effect_complete_listener;
	}

	static void remove_listeners()
	{
		VisualEffectBase.on_visual_effect_complete_event -= on_visual_effect_complete_listener;
	}

	#region Listeners
	
	static void on_visual_effect_complete_listener(VisualEffectBase visual_effect)
	{
		return_to_pool(visual_effect);
	}

	#endregion	// Listeners
	#endregion	// Static Methods

	#endregion	// Methods
}
