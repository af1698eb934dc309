/// <summary> Event mission ids sent by NNoticeBoardInven.QueryEventAchievement: 1 terms agreed, 2 nickname set. </summary>
public static class NEventAchieveDetailType
{
	public const int NICKNAME = 2;
}
