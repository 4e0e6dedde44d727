// Stand-in for the maker's shared library: the Data.SmartValues namespace, which the game imports
// but takes nothing from.
namespace Data.SmartValues
{
	internal static class SmartValuesNamespace { }
}
