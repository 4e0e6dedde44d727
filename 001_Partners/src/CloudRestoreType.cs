//****************************************************************************
/// <summary>
/// Cloud restore Type.
/// </summary>
public enum CloudRestoreType
{
	/// <summary>
	/// Invalid is -1, so the three real restore kinds take the values zero to two.
	/// </summary>
	Invalid = -1,				/// Invalid Cloud restore type.
	RestoreCloudAuto,			/// An automatic cloud restore.
	RestoreCloudManual,			/// A manually requested cloud restore.
	RestoreDevice				/// Restore a device save.
}
