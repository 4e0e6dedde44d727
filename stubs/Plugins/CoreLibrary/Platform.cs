// Stand-in for the maker's shared library: Platform, the store platforms a build targets.
public enum Platform
{
	Unknown,
	Editor,
	iOS,
	Android,
}
