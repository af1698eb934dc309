/*
 * Declares account status, account type and registration-result enums; UserType takes its values
 * from UserTypeCode by cast, so the two stay numerically aligned, and UserRegistState is a bit set
 * whose NewUser and OldUser each combine two flags.
 */
using System;
using System.ComponentModel;

[DefaultValue( UserState.Normal )]
public enum UserState : int
{
	Normal = 0,
	PeriodBlock = 1,
	Block = 2,
	Leave = 3,
}

public enum UserType : int
{
	None = 0,
	Guest = 1,
	Normal = (int)UserTypeCode.Normal,
	QA = (int)UserTypeCode.QA,
	GM = (int)UserTypeCode.GM,
	Admin = (int)UserTypeCode.Operator,
	Bot = (int)UserTypeCode.Bot,
	UserType_General = Normal,
	MANAGER = QA,
}

[Flags]
[DefaultValue( UserRegistState.Invalid )]
public enum UserRegistState : int
{
	None = 0x1,
	GlobalDBRegisted = 0x2,
	GameDBRegisted = 0x4,
	AleadyGlobalRegisted = 0x8,
	AleadyGameRegisted = 0x10,
	RedisNoUser = 0x20,
	NewUser = GlobalDBRegisted | GameDBRegisted,
	OldUser = AleadyGlobalRegisted | AleadyGameRegisted,
	Invalid = 0x04000,
}
