/// <summary>
/// The user's stage progress from the login answer.
/// </summary>
public class NetStageInfo
{
}
