/*
 * Base types for every web request and response body: requests carry the current session key and a
 * cookie, and responses carry a result code plus optional achievement changes pushed to the
 * achievement inventory.
 */
using Newtonsoft.Json;

public class RequestPacketHeader
{
    public string session_key = string.Empty;   // 세션 키
    public string cookie = string.Empty;          // 실제 통신에 쓰이지 않는 부분. 실패시 다시 인도로 돌리기 위해 사용
    public RequestPacketHeader()
    {
        session_key = NSession.sm_Session.SessoinKey;
    }
}

public class ResponsePacketHeader
{
	public WebResultCode	ret_code;
    public NetAchievement achievement;
    /// <summary>
    /// Does nothing when the reply has no achievement data or no inventory exists yet; removals are
    /// passed before the parsed updates.
    /// </summary>
    public void UpdateAchievement()
    {
        if (achievement != null)
        {
            if (NAchieveInven.sm_Instance != null)
            {
                NAchieveInven.sm_Instance.Recv_RemoveAchievement(achievement.deleteList.ToArray());
                NAchieveInven.sm_Instance.Recv_AchieveList(AchievementParser.Achievement.Parse(achievement.updateRawData));
            }
        }
    }
}
