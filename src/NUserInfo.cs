/*
 * Holds the player's nickname, currency and counter values, and the timestamps that come from the
 * server. The counts use ObscuredUInt from the anti-cheat library, which keeps values obscured in
 * memory and converts implicitly from plain numbers, as the assignments of 0 show. The constructor
 * sets starting values through Reset, and ConverToNUserInfo builds a new instance by copying every
 * field from a NetUserInfo, one assignment per field. Nothing is validated or converted beyond
 * those assignments.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class NUserInfo
{
	/// <summary>
	/// Starts as an empty string after construction, not null.
	/// </summary>
	public string			nick_name;
	public ObscuredUInt		user_exp;		// 경험치
	public ObscuredUInt		user_skill;		// 스킬포인트
	public ObscuredUInt		gold;			// 골드
	public ObscuredUInt		ruby;			// 루비
	public ObscuredUInt		crystal;		// 스톤
	public ObscuredUInt		dagger;			// 단검(입장권)
	public ObscuredUInt		flag;			// 명예
	public ObscuredUInt		diamond;		// 다이아몬드
	public ObscuredUInt		scales;			// 저울
	public ObscuredUInt		light_key;		// 광야 입장권
	public ObscuredUInt		portal;			// 포탈 입장권
	public ObscuredUInt		skull;			// 해골
	public ObscuredUInt		daily;			// 데일리 보석
	public ObscuredUInt		honor;			// 기사단 전장 명예
	public ObscuredUInt		mileage;		// 마일리지
	public ObscuredUInt		highest_clear_advstage_index;	// 최근 클리어 한 어드벤처 스테이지
	public ObscuredUInt		highest_clear_story_index;		// 최근 클리어 한 스토리 스테이지
	public ObscuredUInt		item_inven_max_count;		// 스토리 스테이지(장비창)
	public ObscuredUInt		card_inven_max_count;		// 스토리 스테이지(카드창)
	
	public DateTime server_time;			// 서버시간
	public DateTime stamina_update_time;	// 체력 업데이트 시간
	public DateTime dagger_update_time;		// 단검(입장권) 업데이트 시간
	public DateTime gcrystal_update_time;	// 조각 업데이트 시간
	public DateTime portal_update_time;		// 포탈 입장권 업데이트 시간
	public DateTime skull_update_time;		// 해골 업데이트 시간
	public DateTime daily_update_time;		// 데일리 보석 업데이트 시간
	public DateTime support_gold_time;		// 골드 지원 받은 시간
	public DateTime engineer_send_time;		// 기사단장->기사단원 명령을 내린 시간
	public DateTime castle_repair_time;		// 기사단 전장 명령을 내린 시간
	public DateTime red_quartz_update_time;	// 홍수정 업데이트 시간
	public DateTime boss_update_time;		// 스토리 3-4 보스 업데이트 시간
	
	/// <summary>
	/// Every new instance goes through Reset, so it starts with an empty nickname, zeroed counts
	/// and DateTime.MinValue times.
	/// </summary>
	public NUserInfo()
	{
		Reset();
	}
	
	/// <summary>
	/// Accessible only from this class and its subclasses.
	/// </summary>
	protected void Reset()
	{
		nick_name = string.Empty;
		
		user_exp				= 0;
		user_skill				= 0;
		gold					= 0;
		ruby					= 0;
		crystal					= 0;
		dagger					= 0;
		flag					= 0;
		diamond					= 0;
		light_key				= 0;
		portal					= 0;
		skull					= 0;
		daily					= 0;
		honor					= 0;
		highest_clear_advstage_index	= 0;
		item_inven_max_count			= 0;
		card_inven_max_count			= 0;
		
		// Each timestamp holds DateTime.MinValue until a server value is copied in.
		server_time				= DateTime.MinValue;
		stamina_update_time		= DateTime.MinValue;
		dagger_update_time		= DateTime.MinValue;
		gcrystal_update_time	= DateTime.MinValue;
		portal_update_time		= DateTime.MinValue;
		skull_update_time		= DateTime.MinValue;
		daily_update_time		= DateTime.MinValue;
		support_gold_time		= DateTime.MinValue;
		engineer_send_time		= DateTime.MinValue;
		castle_repair_time		= DateTime.MinValue;
		red_quartz_update_time 	= DateTime.MinValue;
		boss_update_time 		= DateTime.MinValue;
	}
	
	/// <summary>
	/// _userInfo must be non-null; every call returns a new object and keeps no reference to the
	/// source.
	/// </summary>
	public static NUserInfo ConverToNUserInfo( NetUserInfo _userInfo )
	{
		// The constructor runs Reset first, and the copies below then overwrite the fields.
		NUserInfo newUserInfo = new NUserInfo();
		
		{
			// The string is shared by reference; strings are immutable, so neither object can
			// change it for the other.
			newUserInfo.nick_name				= _userInfo.nick_name;
			
			// Each count goes through ObscuredUInt's implicit conversion on assignment.
			newUserInfo.user_exp				= _userInfo.user_exp;		
			newUserInfo.user_skill				= _userInfo.user_skill;		
			newUserInfo.gold					= _userInfo.gold;			
			newUserInfo.ruby					= _userInfo.ruby;			
			newUserInfo.crystal					= _userInfo.crystal;		
			newUserInfo.dagger					= _userInfo.dagger;			
			newUserInfo.flag					= _userInfo.flag;			
			newUserInfo.diamond					= _userInfo.diamond;		
			newUserInfo.scales					= _userInfo.scales;			
			newUserInfo.light_key				= _userInfo.light_key;		
			newUserInfo.portal					= _userInfo.portal;			
			newUserInfo.skull					= _userInfo.skull;			
			newUserInfo.daily					= _userInfo.daily;			
			newUserInfo.honor					= _userInfo.honor;			
			newUserInfo.mileage					= _userInfo.mileage;	
			newUserInfo.highest_clear_advstage_index = _userInfo.highest_clear_advstage_index;
			newUserInfo.highest_clear_story_index	= _userInfo.highest_clear_story_index;
			newUserInfo.item_inven_max_count	= _userInfo.item_inven_max_count;
			newUserInfo.card_inven_max_count	= _userInfo.card_inven_max_count;
			
			// DateTime is a value type, so each timestamp is copied whole, Kind included.
			newUserInfo.server_time				= _userInfo.server_time;			
			newUserInfo.stamina_update_time		= _userInfo.stamina_update_time;	
			newUserInfo.dagger_update_time		= _userInfo.dagger_update_time;		
			newUserInfo.gcrystal_update_time	= _userInfo.gcrystal_update_time;	
			newUserInfo.portal_update_time		= _userInfo.portal_update_time;		
			newUserInfo.skull_update_time		= _userInfo.skull_update_time;		
			newUserInfo.daily_update_time		= _userInfo.daily_update_time;		
			newUserInfo.support_gold_time		= _userInfo.support_gold_time;		
			newUserInfo.engineer_send_time		= _userInfo.engineer_send_time;		
			newUserInfo.castle_repair_time		= _userInfo.castle_repair_time;
			newUserInfo.red_quartz_update_time	= _userInfo.red_quartz_update_time;
			newUserInfo.boss_update_time		= _userInfo.boss_update_time;
		}
		
		// The caller owns the new instance.
		return newUserInfo;
	}
}
