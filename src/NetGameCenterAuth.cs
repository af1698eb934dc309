/// <summary>
/// Game Center sign-in proof.
/// </summary>
public class NetGameCenterAuth
{
	public string Salt;
}
