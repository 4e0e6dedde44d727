using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Finds the prefab of each screen, popup, toast, widget, HUD, tutorial and flyoff type. The
/// prefab of type T is the resource "UI/T" listed in ResourceRecords; ids are looked up once per
/// type and cached.
/// </summary>
public static class UIPrefabReferences
{
	#region Constants
	private const string FOLDER = "UI/";
	#endregion

	#region Static Variables
	private static Dictionary<Type, ResourceID> s_resource_ids = new Dictionary<Type, ResourceID>();
	#endregion

	#region Public Methods
	/// <summary>
	/// Clears the cached ids, so they are looked up again in the current ResourceRecords.
	/// </summary>
	public static void setup()
	{
		s_resource_ids.Clear();
	}

	/// <summary>
	/// Looks up the prefab of every tutorial type up front, so showing one later needs no search,
	/// and calls each tutorial's static register() (as TutorialManager.reset does) so it starts
	/// listening for its trigger.
	/// </summary>
	public static void register_tutorials()
	{
		IEnumerable<Type> tutorial_types = typeof(TutorialBase).Assembly.GetTypes()
			.Where(t => !t.IsAbstract && typeof(TutorialBase).IsAssignableFrom(t));

		foreach (Type type in tutorial_types)
		{
			get_resrouce_id(type);
			System.Reflection.MethodInfo register = type.GetMethod("register", Type.EmptyTypes);
			if (register != null && register.IsStatic)
			{
				register.Invoke(null, null);
			}
		}
	}

	/// <summary>
	/// Name of the type's prefab, also used in tutorial save keys.
	/// </summary>
	public static string get_name<T>()
	{
		return typeof(T).Name;
	}

	/// <summary>
	/// The id of T's prefab; an id that is not valid (0) when no prefab is listed.
	/// </summary>
	public static ResourceID get_resrouce_id<T>()
	{
		return get_resrouce_id(typeof(T));
	}

	/// <summary>
	/// Instantiates T's prefab and returns its T component; null when there is no prefab.
	/// </summary>
	public static T instantiate<T>() where T : Component
	{
		GameObject prefab = ResourceManager.load_prefab(get_resrouce_id<T>());
		if (prefab == null)
		{
			Debug.LogWarning("No UI prefab for " + get_name<T>());
			return null;
		}

		GameObject created_object = GameObject.Instantiate(prefab) as GameObject;
		created_object.name = prefab.name;

		return created_object.GetComponent<T>();
	}

	public static ResourceID get_resrouce_id(Type type)
	{
		ResourceID resource_id = null;
		if (!s_resource_ids.TryGetValue(type, out resource_id))
		{
			ResourceRecords records = ResourceRecords.Instance;
			resource_id = new ResourceID(records != null ? records.find_id(FOLDER + type.Name) : -1);
			s_resource_ids[type] = resource_id;
		}

		return resource_id;
	}
	#endregion
}
