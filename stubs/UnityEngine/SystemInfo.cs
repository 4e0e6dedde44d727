// Stand-in for the Unity engine: facts about the device. This machine stands in for a phone named
// "StandIn"; its unique id is made once and kept in the data folder.
using System;
using System.IO;

namespace UnityEngine
{
	public static class SystemInfo
	{
		private static string s_device_id;
		private static string s_device_id_folder;

		public static string deviceUniqueIdentifier
		{
			get
			{
				string folder = EngineHost.DataFolder;
				if (s_device_id != null && s_device_id_folder == folder) return s_device_id;
				string path = Path.Combine(folder, "device-id.txt");
				string id = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
				if (id.Length == 0)
				{
					id = Guid.NewGuid().ToString("N");
					Directory.CreateDirectory(folder);
					File.WriteAllText(path, id);
				}
				s_device_id_folder = folder;
				return s_device_id = id;
			}
		}

		public static string deviceModel => "StandIn";
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => DeviceType.Handheld;
		public static string operatingSystem => Environment.OSVersion.VersionString;
		public static int processorCount => Environment.ProcessorCount;
		/// <summary>
		/// Unlike Unity, which reports the real hardware, this stub gives a fixed 0 here and for
		/// the graphics device ID, memory and shader level.
		/// </summary>
		public static int processorFrequency => 0;
		public static string processorType => System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static bool supportsAccelerometer => false;
		public static int graphicsDeviceID => 0;
		public static string graphicsDeviceName => "None";
		public static string graphicsDeviceType => "Null";
		public static string graphicsDeviceVendor => "None";
		public static int graphicsMemorySize => 0;
		public static bool graphicsMultiThreaded => false;
		public static int graphicsShaderLevel => 0;
		public static int maxTextureSize => 4096;
	}
}
