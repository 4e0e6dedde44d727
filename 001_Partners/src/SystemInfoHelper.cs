using UnityEngine;

public static class SystemInfoHelper
{
	/// <summary>
	/// On Android, removes the "Android OS " prefix and cuts at the first space; then returns the
	/// text after the last space.
	/// </summary>
	public static string get_os_version_number()
	{
		string full_operating_system = SystemInfo.operatingSystem;
		if(Platforms.platform == Platform.Android)
		{
			full_operating_system = full_operating_system.Replace("Android OS ", string.Empty);
			full_operating_system = full_operating_system.Substring(0, full_operating_system.IndexOf(' '));
		}
        string ver = "";
        char[] ver_array = new char[full_operating_system.Length];
        for (int i = (full_operating_system.Length) - 1; i >= 0; i--)
        {
            //Version numbers are found after final space
            if (full_operating_system[i] == ' ')
                break;

            ver += full_operating_system[i];
        }
        ver_array = ver.ToCharArray();
        System.Array.Reverse(ver_array);

        return new string(ver_array);
	}

    //Will obtain Major/Minor/Subminor version data for device
    public static int get_os_version_subset(int set)
    {
		string ver = get_os_version_number();
    
        string[] sets = ver.Split('.');
        // -1 when the requested part is out of range; a part that cannot be parsed gives 0.
        if (set >= sets.Length || set < 0)
            return -1; //If we try to parse beyond our data

        int returned_set = 0;
        int.TryParse(sets[set], out returned_set); //Cast field as int

        return returned_set;
    }
    
    //Number of sections in the OS number
    //Not sure if sets are always Major(9.x.x)/Minor(9.2.x)/Subminor(9.2.1)
    public static int get_number_of_os_version_sets()
    {
		string ver = get_os_version_number();
		
        string[] sets = ver.Split('.');
        return sets.Length;
    }

    /// <summary>
    /// Compares part by part up to the length of ver; a device part that is missing counts as -1,
    /// so it is lower. For example, device 9.2.1 against "9.3" is false, and against "9.2" is true.
    /// </summary>
    public static bool is_os_version_greater_or_equal_to_this_version(string ver)
    {
        if (string.IsNullOrEmpty(ver))
        {
            return false;
        }

        string[] versions = ver.Split('.');
        int[] installed_versions = new int[versions.Length];

        //Store each set of version numbers
        for (int i = 0; i < versions.Length; i++)
        {
            installed_versions[i] = SystemInfoHelper.get_os_version_subset(i);
        }

        //Compare device sets to input set
        for (int i = 0; i < versions.Length; i++)
        {
            int set_value = 0;
            int.TryParse(versions[i], out set_value); //Cast field as int

            if (installed_versions[i] < set_value)
                return false;

            if (installed_versions[i] > set_value)
                return true;
        }

        //Set saved and checked against input should be equal
        return true;
    }
}
