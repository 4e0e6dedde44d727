// Stand-in for the Unity engine: the iOS device generations (lists of devices the scripts treat differently).
namespace UnityEngine.iOS
{
	public enum DeviceGeneration { Unknown = 0, iPhone = 1, iPhone3G = 2, iPhone3GS = 3, iPhone4 = 8, iPhone4S = 12, iPhone5 = 16, iPhone5C = 19, iPhone5S = 20, iPhone6 = 23, iPhone6Plus = 24, iPhone6S = 27, iPhone6SPlus = 28, iPhoneSE1Gen = 30, iPhone7 = 32, iPhone7Plus = 33, iPhoneUnknown = 10001 }
}
