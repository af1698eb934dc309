/// <summary>
/// Friend list states numbered 0 to 5; RecvRequest is the zero default.
/// </summary>
public enum NFriendState
{
	RecvRequest = 0,
	SendRequest = 1,
	Friend = 2,
	Search = 3,
	Recommand = 4,
	NotFriend = 5,
}
