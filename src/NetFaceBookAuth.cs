/// <summary>
/// Facebook sign-in token.
/// </summary>
public class NetFaceBookAuth
{
	public string OathToken;
}
