/// <summary>
/// Which event windows to show.
/// </summary>
public class NetEventDisplayData
{
	public bool IsEventDisplay;
	public bool IsCRMDisplay;
}
