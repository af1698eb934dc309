using System;

/// <summary>
/// Chances of one item amplify step.
/// </summary>
[Serializable]
public class NItemAmplifyData
{
	public int id;
	public int amplifyId;
	public int successRate;
	public int failRate;
	public int downRate;
	public int resetRate;
	public int destroyRate;
	public int useProtectTicket;
}
