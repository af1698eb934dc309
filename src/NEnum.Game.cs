using System.ComponentModel;

public enum NSkillType : int
{
    Use = 0,
    Switch,
    Passive,
    Base,
    Max,
}

/// <summary> 체크 타입 </summary>
public enum TalkNumber : int
{
    /// <summary>
    /// None is 0 and All has every bit below the sign bit set, so All contains every Select flag.
    /// </summary>
    None = 0,        // 항상 true, 아무것도 안함
    All = 0x7FFFFFFF,
    /// <summary>
    /// The Select values are single bits 1, 2, 4 and 8, so several choices can be joined in one
    /// value.
    /// </summary>
    Select_1 = 1,    // talk_type : 4, param1 : talk_id, param2 : value (active, inactive)
    Select_2 = 2,    // talk_type : 4, param1 : talk_id, param2 : value (active, inactive)
    Select_3 = 4,    // talk_type : 4, param1 : talk_id, param2 : value (active, inactive)
    Select_4 = 8,    // talk_type : 4, param1 : talk_id, param2 : value (active, inactive)
}

public enum NVitalDealType : int
{
    None,           // 없음

    AdDamage,       // 물리 데미지
    ApDamage,       // 마법 데미지

    FireDamage,     // 화염 데미지
    WaterDamage,    // 물 데미지
    WindDamage,     // 바람 데미지
    EarthDamage,    // 땅 데미지
    DarkDamage,     // 암 데미지
    LightDamage,    // 성 데미지

    SuperDamage,    //! 절대피격 데미지(보호막, 회피 무시)
    CriticalDamage, // 크리티컬 데미지

    Recover,        // 체력회복
    Buff,           // 버프
    DeBuff,         // 디버프
    Spend,

    /// <summary>
    /// Max is the count of deal types, 16, for sizing per-type arrays.
    /// </summary>
    Max,
}

/// <summary>
/// 파도 웨이브 목적
/// </summary>
public enum NWavePurpose
{
	Eliminate, 
	Protect,
	SurvivalTime,
	SurvivalWave,
	SurvivalWave10s,
	SurvivalWave5s,
	SurvivalTimeWave10s,
	SurvivalTimeWave5s,
	Max
}

public enum NTargetingType : int
{
    None,
    Melee,          // 근접 마법
    MeleeSpot,      // 근접 스팟
    Projectile,     // 발사체
    ProjectileCenter,   // 발사체 중앙
    ProjectileSpawn,    // 발사체 발사위치
    ProjectileSpot, // 발사체 스팟
    Explosion,      // 폭발
    ExplosionCenter,    // 폭발 중앙
    ExplosionSpawn,     // 폭발 발사위치
    ExplosionSpot,  // 폭발 스팟
    ExplosionRand,  // 폭발 랜덤

    Max,
}

public enum NShaderParamType : int
{
    Param_Float = 0,
    Param_Alpha = 1,
    Param_Color = 2
}

public enum NSkillPermission : int
{
    SkillPermission_Fail,           // 실패 : 일반
    SkillPermission_Success,		// 성공 : 발동
    SkillPermission_NoSkill,		// 실패 : 패시브
    SkillPermission_Mana,			// 실패 : 마나가 부족함
    SkillPermission_Hp,             // 실패 : Hp가 부족함
    SkillPermission_Cool,			// 실패 : 쿨타임
    SkillPermission_Grade,			// 실패 : 등급 미달
    SkillPermission_CardGroup,		// 실패 : 카드 조건 그룹 불일치
    SkillPermission_State,      	// 실패 : 캐릭터 상태
    SkillPermission_Reserve,        // 실패 : 발동 예정 스킬
    SkillPermission_Death,          // 실패 : 죽은 대상
    SkillPermission_Lock,           // 실패 : 발동 불가
}

public enum NSaveData : int
{
    All,
    LastPlayWorld,
    LastPlayChapter,
    LastPlayStage,
    LastPlayDifficulty,
    Story_SkillCheck,
    Max,
}

public enum NTeamFlag : int
{
    None,
    User    = 0x1,
    Enemy   = 0x2,
    /// <summary>
    /// Npc is 0x3, which equals User | Enemy, so a bit test for either side also matches Npc.
    /// </summary>
    Npc     = 0x3,
    Max,
}

[DefaultValue(UserTypeCode.Normal)]
public enum UserTypeCode : int
{
    /// <summary>
    /// Values are not in order and skip numbers; UserType members take their numbers from here, so
    /// changing one changes both.
    /// </summary>
    Normal = 3,
    Guest = 1,
    QA = 5,
    GM = 6,
    Operator = 7,
    Bot = 9,
}
