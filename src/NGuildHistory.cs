/// <summary>
/// Guild history entry kinds, one for each recorded guild event, numbered consecutively from 1000
/// to 1023. No member is zero, so a default value matches no name and prints as 0. Two names are
/// spelled Histroy, at 1019 and 1022, and code must use those exact spellings.
/// </summary>
public enum NGuildHistory
{
	Guild_History_Create = 1000,
	Guild_History_Close = 1001,
	Guild_History_Member_Grade_Change = 1002,
	Guild_History_Info_Edit = 1003,
	Guild_History_Sub_Master_Permission = 1004,
	Guild_History_Join_Public = 1005,
	Guild_History_Secede = 1006,
	Guild_History_Member_Deportation = 1007,
	Guild_History_Join_Req = 1008,
	Guild_History_Join_Req_Accept = 1009,
	Guild_History_Join_Req_Cancle = 1010,
	Guild_History_Join_Req_Reject = 1011,
	Guild_History_Attendence = 1012,
	Guild_History_Attendence_Reward = 1013,
	Guild_History_Contributiveness_Reward = 1014,
	Guild_History_Tax_Reward = 1015,
	Guild_History_Tax_Change = 1016,
	Guild_History_Gold_Send = 1017,
	Guild_History_Lab_Research = 1018,
	Guild_Histroy_Lab_Research_Assist = 1019,
	Guild_History_Lab_Research_Clear = 1020,
	Guild_History_Skill_Research = 1021,
	Guild_Histroy_Skill_Research_Assist = 1022,
	Guild_History_Skill_Research_Clear = 1023,
}
