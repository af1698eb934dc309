/// <summary>
/// Permission results 0 and -1, the same values as Android's PackageManager granted and denied
/// constants.
/// </summary>
public enum NNativeAndroidPermissionStatus
{
	PERMISSION_GRANTED = 0,
	PERMISSION_DENIED = -1
}
