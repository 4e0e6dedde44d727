// Stand-in for the maker's shared library: Singleton<T>, the one shared instance of a type.
// A component type (a manager) is found as the live instance that registered itself, else made from
// its prefab Assets/Resources/<T name>.json (Resources.Load + Instantiate), else as a new GameObject
// carrying T. Any other class is made once with its parameterless constructor.
using System;
using UnityEngine;

public static class Singleton<T> where T : class
{
	#region Fields
	private static T s_instance;
	#endregion

	#region Properties
	public static T Instance
	{
		get
		{
			if (is_missing(s_instance))
				s_instance = create();
			return s_instance;
		}
	}
	#endregion

	#region Methods
	// A destroyed engine object compares equal to null through its own operator.
	private static bool is_missing(T instance)
	{
		UnityEngine.Object obj = instance as UnityEngine.Object;
		return obj is null ? instance == null : obj == null;
	}

	// Called from the instance's Awake: the first live instance is the one kept.
	public static void register(T instance)
	{
		if (is_missing(s_instance))
			s_instance = instance;
	}

	private static T create()
	{
		if (!typeof(Component).IsAssignableFrom(typeof(T)))
			return (T)Activator.CreateInstance(typeof(T), true);

		GameObject prefab = Resources.Load(typeof(T).Name, typeof(GameObject)) as GameObject;
		GameObject game_object = prefab != null ? (GameObject)UnityEngine.Object.Instantiate(prefab) : new GameObject(typeof(T).Name);
		if (prefab != null)
			game_object.name = typeof(T).Name;

		// Awake has registered the new component already unless T does not register itself.
		T component = game_object.GetComponent(typeof(T)) as T;
		if (component == null)
			component = game_object.AddComponent(typeof(T)) as T;
		return is_missing(s_instance) ? component : s_instance;
	}
	#endregion
}
