public enum NServerType
{
    /// <summary>
    /// Numbered from 0 in order; inserting a member renumbers every later server.
    /// </summary>
    Server_Game,
    Server_Guild,
    Server_Trade,
}

/// <summary> Rest API 요청 호출 전략 </summary>
public enum CallAfter : int
{
    /// <summary>
    /// Picks when the callback runs after a request; CALL_ALL runs it for both outcomes.
    /// </summary>
    CALL_ALL,           // 성공, 실패 다 호출
    CALL_SUCCESS,       // 성공시에만 호출
    CALL_FAILURE        // 실패시에만 호출
}
