using System;

/// <summary>
/// A finished game as sent to the server.
/// </summary>
public class NetGameResult
{
	public string gameKey;
	public int stageIndex;
	public NGameResult result;
	public TimeSpan playTime;
}
