using UnityEngine;

public enum TroopType : int
{
    None,
    Troop_Base = 1,         // 베이스 레귤러
    Troop_Pvp = 2,          // 실시간 대련
    Troop_Invade = 3,       // 침공
    Troop_Raid = 4,         // 레이드
    Troop_DeathTemple = 5,  // 죽음의공
    Troop_RoadTrial = 6,	// 로드 트라이얼
	/// <summary>
	/// Troop_Max is 7 but Troop_Guild comes after it at 8, so a loop bounded by Troop_Max leaves
	/// guild troops out.
	/// </summary>
	Troop_Max = 7,
	Troop_Guild = 8,        // 길드 배틀
	Troop_Spot_Boss = 9,
}
