/// <summary>
/// The sign-in platform and its token.
/// </summary>
public class NetPlatformAuthInfo
{
	public PlatformCode platform_type;
	public OSCode os_type;
	public NetGooglePlayAuth aosAuth;
	public NetGameCenterAuth iosAuth;
	public NetFaceBookAuth faceBookAuth;
}
