// Stand-in for the maker's shared library: SaveStateExporter, which reads and locates SaveSystem state
// files (a cloud copy's bytes are read into key tables without touching the live state).
using System.Collections.Generic;

public static class SaveStateExporter
{
	public static string get_save_file_path(string name)
	{
		return SaveSystem.get_file_path(name);
	}

	// False when the data is not a readable save state.
	public static bool load_game_state_from_data(byte[] data, ref Dictionary<string, int> ints, ref Dictionary<string, float> floats, ref Dictionary<string, double> doubles, ref Dictionary<string, string> strings)
	{
		return SaveSystem.read_state(data, ref ints, ref floats, ref doubles, ref strings);
	}
}
