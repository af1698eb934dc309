/// <summary>
/// Google Play sign-in token.
/// </summary>
public class NetGooglePlayAuth
{
	public string OathToken;
}
