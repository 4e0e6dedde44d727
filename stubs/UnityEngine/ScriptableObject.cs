// Stand-in for the Unity engine: ScriptableObject (data assets) and TextAsset.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Creates the instance through Activator, so any parameterless constructor works, public or
	/// not.
	/// </summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = create_blank(type);
			so.wake();
			return so;
		}
		internal static ScriptableObject create_blank(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			return so;
		}
		internal void wake()
		{
			Engine.s_scriptables.Add(this);
			Engine.call(this, "Awake");
			Engine.call(this, "OnEnable");
		}
	}

	public class TextAsset : Object
	{
		readonly string m_text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_text = text ?? ""; }
		public string text { get { return m_text; } }
		public override string ToString() { return m_text; }
	}
}
