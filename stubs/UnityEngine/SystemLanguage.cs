// Stand-in for the Unity engine: the device's language.
namespace UnityEngine
{
	public enum SystemLanguage { ChineseSimplified, ChineseTraditional, Dutch, English, French, German, Italian, Japanese, Korean, Norwegian, Portuguese, Russian, Spanish, Unknown }
}
