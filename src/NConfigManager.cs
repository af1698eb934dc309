/*
 * Keeps player settings, account flags and UI memory in Unity PlayerPrefs as static properties,
 * each reading one key with a fallback default and writing the same key back. Every bool property
 * stores the text of bool.ToString and reads it back through NEncoder.StrToBool, while the session
 * key goes through ObscuredPrefs instead. Setters for volume, mute, quality and frame rate also
 * push the new value into the running engine or NAudioManager. Awake registers the component,
 * keeps it across scene loads, applies the stored settings and captures the native screen size
 * that UpdateScreenResolution later scales from. FindOutDeviceName picks quality and resolution
 * from the device model only while no quality has been stored yet.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class NConfigManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it holds whichever instance woke most recently and is null before any
	/// has.
	/// </summary>
	public static NConfigManager sm_Instance;
	public static ulong LastClinetV
	{
		get
		{
			// An absent key and an empty stored string both end up as 0 without attempting a
			// parse.
			string strClientV = PlayerPrefs.GetString( "N_CLIENT_V", string.Empty );
			if( string.IsNullOrEmpty( strClientV ) )
			{
				return 0;
			}
			uint ClientV = 0;
			try
			{
				// Parsing is to 32 bits even though the property is ulong, so values round-trip
				// only within 0..4294967295; larger or non-numeric text throws, is logged and
				// reads as 0.
				ClientV = System.Convert.ToUInt32( strClientV );
			}
			catch( System.Exception )
			{
				Debug.LogError( "LastClinetV conver failed" );
				ClientV = 0;
			}
			return ClientV;
		}
		set
		{
			PlayerPrefs.SetString("N_CLIENT_V", value.ToString() );
		}
	}

	public static bool IsAutoSignIn
	{
		get
		{
			// Defaults to "True", so auto sign-in is on until something explicitly stores false.
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_AUTO_SIGNIN", "True") );
		}
		set
		{
			PlayerPrefs.SetString ("N_AUTO_SIGNIN", value.ToString ());
		}
	}
	public static bool IsUserLogined
	{
		get
		{
			// Clear resets this to false along with both platform codes.
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_USER_LOGINED", "False") );
		}
		set
		{
			PlayerPrefs.SetString ("N_USER_LOGINED", value.ToString () );
		}
	}

	public static int LoginPlatformCode
	{
		get
		{
			// 0 is both the default and the value Clear writes back.
			return PlayerPrefs.GetInt ("N_PLATFORM_CODE", 0 );
		}
		set
		{
			PlayerPrefs.SetInt("N_PLATFORM_CODE",value);
		}
	}
	public static int LinkedPlatformCode
	{
		get
		{
			return PlayerPrefs.GetInt ("N_LINKED_PLATFORM_CODE", 0 );
		}
		set
		{
			PlayerPrefs.SetInt("N_LINKED_PLATFORM_CODE",value);
		}
	}

	public static string UserGuid
	{
		get
		{
			return PlayerPrefs.GetString ("N_USER_GUID", string.Empty );
		}
		set
		{
			PlayerPrefs.SetString("N_USER_GUID",value);
		}
	}
	public static string LastSessionKey
    {
		get
		{
            // Stored through ObscuredPrefs, so the value is kept in obscured form rather than as
            // plain PlayerPrefs text under this key.
            return ObscuredPrefs.GetString("N_LAST_SESSIONKEY", string.Empty);
		}
		set
		{
            ObscuredPrefs.SetString("N_LAST_SESSIONKEY", value);
		}
	}

	public static float VolumeEffect
	{
		get
	    {
			// Returns 0.7 until something is saved; the setter stores first and then applies, so
			// the engine always sees the value just written.
			return PlayerPrefs.GetFloat ("N_EFFECT_VOLUME", 0.7f);
		}
		set
		{
			PlayerPrefs.SetFloat("N_EFFECT_VOLUME",value);
			UpdateVolumeEffect();
	    }
	}
	public static bool MuteEffect
	{
		get
	    {
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_EFFECT_MUTE", "False") );
		}
		set
		{
			// Saving mute also reapplies the effect volume through UpdateVolumeEffect.
			PlayerPrefs.SetString("N_EFFECT_MUTE",value.ToString());
			UpdateVolumeEffect();
	    }
	}
	/// <summary>
	/// Does nothing while NAudioManager has no instance, so a value saved earlier takes effect only
	/// on a later call; the true argument selects effects, while UpdateVolumeMusic passes false for
	/// music.
	/// </summary>
	public static void UpdateVolumeEffect()
	{
		if( NAudioManager.sm_Instance != null )
		{
			NAudioManager.sm_Instance.UpdateAudioVolume( VolumeEffect, true );
		}
	}
	public static float VolumeMusic
	{
		get
	    {
			// Music defaults to 0.55, lower than the 0.7 effect default.
			return PlayerPrefs.GetFloat ("N_MUSIC_VOLUME", 0.55f);
		}
		set
		{
			PlayerPrefs.SetFloat("N_MUSIC_VOLUME",value);
			UpdateVolumeMusic();
	    }
	}
	public static bool MuteMusic
	{
		get
	    {
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_MUSIC_MUTE", "False") );
		}
		set
		{
			PlayerPrefs.SetString("N_MUSIC_MUTE",value.ToString());
			UpdateVolumeMusic();
	    }
	}
	public static void UpdateVolumeMusic()
	{
		if( NAudioManager.sm_Instance != null )
		{
			NAudioManager.sm_Instance.UpdateAudioVolume( VolumeMusic, false );
		}
	}

	public static int GragrapicQuality
	{
		get
		{
			// -1 marks that no quality was ever chosen; Awake and FindOutDeviceName both test for
			// a negative value to detect a first run.
			return PlayerPrefs.GetInt( "N_QUALITY_LEVEL", -1 );
		}
		set
		{
			PlayerPrefs.SetInt("N_QUALITY_LEVEL", value );
			UpdateGragrapicQuality();
		}
	}
	/// <summary>
	/// Reads the stored level back from PlayerPrefs and hands it to QualitySettings as the quality
	/// index.
	/// </summary>
	public static void UpdateGragrapicQuality()
	{
		int qualitylevel = GragrapicQuality;
		QualitySettings.SetQualityLevel( qualitylevel );
	}

	private const int m_MaxScreenWidth = 1920;
	private const int m_MaxScreenHeight = 1080;
	/// <summary>
	/// Placeholder size used until Awake overwrites both fields with Screen.width and
	/// Screen.height, before any resolution change.
	/// </summary>
	public static int m_OriginalWidth = 960;
	public static int m_OriginalHeight = 640;

	/// <summary>
	/// Holds the width and height last passed to Screen.SetResolution.
	/// </summary>
	public static int m_CurrentWidth = 960;
	public static int m_CurrentHeight = 640;

	/// <summary>
	/// Scales the native height by the stored option and derives the width from the native aspect
	/// ratio. With a native 1920x1080 screen: low options give 648 clamped to 640, middle-high
	/// gives 864 clamped to 720, high gives 1080 kept within 640..1080; any other stored value,
	/// including the -1 default, is handled like middle-high. The 640 floor also raises short
	/// screens, for example 960x640 at low gives 384, lifted to 640.
	/// </summary>
	public static void UpdateScreenResolution()
	{
		int OptionValue = ScreenResolution;
		int ch = m_OriginalWidth;
		int cv = m_OriginalHeight;
		switch( OptionValue )
		{
		case ( int )( ScreenResolutionOption.FPR_LOW ):
		case ( int )( ScreenResolutionOption.FPR_MIDDLE_LOW ):
			cv = Mathf.FloorToInt( cv * 0.6f );
			cv = Mathf.Clamp( cv, 640, 640 );
			break;
		case ( int )( ScreenResolutionOption.FPR_MIDDLE_HIGH ):
			cv = Mathf.FloorToInt( cv * 0.8f );
			cv = Mathf.Clamp( cv, 640, 720 );
			break;
		case ( int )( ScreenResolutionOption.FPR_HIGH ):
			cv = Mathf.FloorToInt( cv * 1f);
			cv = Mathf.Clamp( cv, 640, m_MaxScreenHeight );
			break;
		default:
			OptionValue = ( int )( ScreenResolutionOption.FPR_MIDDLE_HIGH );
			cv = Mathf.FloorToInt( cv * 0.8f);
			cv = Mathf.Clamp( cv, 640, 720 );
			break;
		}
		Debug.LogFormat( "Screen Resolution Height = {0}", cv );
		// Taken from the native size rather than the current one, so repeated calls scale from the
		// same base and keep the device's shape.
		float ratio	= m_OriginalWidth / ( float )m_OriginalHeight;
		if( SystemInfo.deviceModel.Contains( "htc Nexus 9" ) == true )
		{
			// On models containing this string the height is never below 720, applied after the
			// option clamp so it overrides the low settings.
			if( cv < 720 ) cv = 720;
		}
		// Width truncates toward zero: with ratio 1920/1080 and height 720 this gives 1280, and
		// with height 640 it gives 1137.
		ch = ( int )( ratio * cv );
		m_CurrentWidth = ch;
		m_CurrentHeight = cv;
		Screen.SetResolution( ch, cv, true );
	}
	public static int ScreenResolution
	{
		get
		{
			// -1 default matches no option and so falls into the middle-high branch.
			return PlayerPrefs.GetInt( "N_SCREEN_RESOLUTION", -1 );
		}
		set
		{
			PlayerPrefs.SetInt("N_SCREEN_RESOLUTION", value );
		}
	}

	public static int RenderFrame
	{
		get
		{
			// Stored as an int and matched against FrameOption's integer values, the default of 30
			// included; any value matching none of the three cases is logged and runs at 30 fps.
			return PlayerPrefs.GetInt( "N_Render_FRAME", 30 );
		}
		set
		{
			PlayerPrefs.SetInt("N_Render_FRAME", value );
			UpdateRenderFrame();
		}
	}

	public static void UpdateRenderFrame()
	{
		switch (RenderFrame) {
		case ( int )( FrameOption.FPS_15 ):
			Application.targetFrameRate = 15;
				break;
		case ( int )( FrameOption.FPS_30 ):
			Application.targetFrameRate = 30;
				break;
		case ( int )( FrameOption.FPS_60 ):
			Application.targetFrameRate = 60;
				break;
		default:
			Debug.Log( "UpdateRenderFrame::cant find frame sample." );
			Application.targetFrameRate = 30;
			break;
		}
	}

	public static bool GameAcceleration
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_GAME_ACCELERATION", "False" ) );
		}
		set
		{
			PlayerPrefs.SetString ("N_GAME_ACCELERATION", value.ToString ());
		}
	}
	public static bool GameAuto
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_GAME_AUTO", "False" ) );
		}
		set
		{
			PlayerPrefs.SetString ("N_GAME_AUTO", value.ToString ());
		}
	}
	public static bool OnBloom
	{
		get
		{
			// Bloom and color correction default to on; the other post effects here default to
			// off.
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_GAME_BLOOM", "True" ) );
		}
		set
		{
			PlayerPrefs.SetString( "N_GAME_BLOOM", value.ToString() );
		}
	}
	public static bool OnDof
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ( "N_GAME_DOF", "False" ) );
		}
		set
		{
			PlayerPrefs.SetString ( "N_GAME_DOF", value.ToString() );
		}
	}
	public static bool OnSSAO
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ( "N_GAME_SSAO", "False" ) );
		}
		set
		{
			PlayerPrefs.SetString ( "N_GAME_SSAO", value.ToString() );
		}
	}
	public static bool OnColorCollect
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_GAME_COLOR_COLLECT", "True") );
		}
		set
		{
			PlayerPrefs.SetString ( "N_GAME_COLOR_COLLECT", value.ToString ());
		}
	}
	public static bool OnSunshine
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ( "N_GAME_SUNSHINE", "False" ) );
		}
		set
		{
			PlayerPrefs.SetString ( "N_GAME_SUNSHINE", value.ToString() );
		}
	}
	public static bool OnCloudShadow
	{
		get
		{
			return NEncoder.StrToBool( PlayerPrefs.GetString ( "N_GAME_CLOUD_SHADOW", "False" ) );
		}
		set
		{
			PlayerPrefs.SetString ( "N_GAME_CLOUD_SHADOW", value.ToString() );
		}
	}
	public static bool OnFXAA
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ( "N_FXAA", "False" ) );
		}
		set
		{
			PlayerPrefs.SetString ( "N_FXAA", value.ToString() );
		}
	}
	public static bool OnSkipUltimate
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ( "N_SKIP_ULTIMATE", "False" ) );
		}
		set
		{
			PlayerPrefs.SetString ( "N_SKIP_ULTIMATE", value.ToString() );
		}
	}
	public static bool SkillFocusCamera
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ( "N_SKILL_FOCUS_CAMERA", "False" ) );
		}
		set
		{
			PlayerPrefs.SetString ( "N_SKILL_FOCUS_CAMERA", value.ToString() );
		}
	}

	public static bool SimpleReward
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_SIMPLE_REWARD", "False") );
		}
		set
		{
			PlayerPrefs.SetString ("N_SIMPLE_REWARD", value.ToString ());
		}
	}

	public static bool EnableAchieve
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ( "N_ENABLE_ACHIEVE", "False" ) );
		}
		set
		{
			PlayerPrefs.SetString ( "N_ENABLE_ACHIEVE", value.ToString() );
		}
	}
	public static bool EnableCombine
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ( "N_ENABLE_COMBINE", "False" ) );
		}
		set
		{
			PlayerPrefs.SetString ( "N_ENABLE_COMBINE", value.ToString() );
		}
	}

	public static string LastGuildMemberRegTime
	{
		get
		{
			// With no default given, a missing key reads as an empty string.
			return PlayerPrefs.GetString( "N_GUILD_MEMBER_REG_TIME" );
		}
		set
		{
			PlayerPrefs.SetString ("N_GUILD_MEMBER_REG_TIME", value );
		}
	}
	public static int GuildBattlePoint
	{
		get
		{
			// A missing key reads as 0.
			return PlayerPrefs.GetInt( "N_GUILD_BATTLE_POINT" );
		}
		set
		{
			PlayerPrefs.SetInt("N_GUILD_BATTLE_POINT", value );
		}
	}

	public static int LastDeck
    {
		get
		{
			// Clamped on both read and write to 1..4, so storing 7 keeps 4, storing 0 keeps 1, and
			// a missing key gives 1.
			return Mathf.Clamp(PlayerPrefs.GetInt("N_LAST_DECK", 1), 1, 4);
		}
		set
		{
			PlayerPrefs.SetInt("N_LAST_DECK", Mathf.Clamp(value, 1, 4));
		}
	}

	public static int LastGuildGate
    {
		get
		{
			return Mathf.Clamp(PlayerPrefs.GetInt("N_LAST_GUILD_GATE", 1), 1, 4);
		}
		set
		{
			PlayerPrefs.SetInt("N_LAST_GUILD_GATE", Mathf.Clamp(value, 1, 4));
		}
	}

	public static int LastStoryChapter
    {
		get
		{
			return PlayerPrefs.GetInt("N_LAST_STORY_CHAPTER");
		}
		set
		{
			PlayerPrefs.SetInt("N_LAST_STORY_CHAPTER", value);
		}
	}

	public static int UserTerms
	{
		get
		{
			return PlayerPrefs.GetInt( "N_USER_TERMS" );
		}
		set
		{
			PlayerPrefs.SetInt("N_USER_TERMS", value );
		}
	}

	public static string UserEmail
	{
		get
		{
			return PlayerPrefs.GetString( "N_USER_EMAIL" );
		}
		set
		{
			PlayerPrefs.SetString ("N_USER_EMAIL", value );
		}
	}

	public static string LastPvpSeason
	{
		get
		{
			// Kept as text with "0" as the default rather than as an int.
			return PlayerPrefs.GetString( "N_LAST_PVP_SEASON", "0" );
		}
		set
		{
			PlayerPrefs.SetString ("N_LAST_PVP_SEASON", value );
		}
	}
	public static int pushDay
	{
		get
		{
			// The push settings and the stamp share the same pattern, with 0 returned for a
			// missing key.
			return PlayerPrefs.GetInt( "N_PUSH_DAY", 0 );
		}
		set
		{
			PlayerPrefs.SetInt( "N_PUSH_DAY", value );
		}
	}
	public static int pushNight
	{
		get
		{
			return PlayerPrefs.GetInt( "N_PUSH_NIGHT", 0 );
		}
		set
		{
			PlayerPrefs.SetInt( "N_PUSH_NIGHT", value );
		}
	}
	public static int pushCrystal
	{
		get
		{
			return PlayerPrefs.GetInt( "N_PUSH_CRYSTRAL", 0 );
		}
		set
		{
			PlayerPrefs.SetInt( "N_PUSH_CRYSTRAL", value );
		}
	}
	public static int pushdagger
	{
		get
		{
			return PlayerPrefs.GetInt( "N_PUSH_DAGGER", 0 );
		}
		set
		{
			PlayerPrefs.SetInt( "N_PUSH_DAGGER", value );
		}
	}
	public static int pushraid
	{
		get
		{
			return PlayerPrefs.GetInt( "N_PUSH_RAID", 0 );
		}
		set
		{
			PlayerPrefs.SetInt( "N_PUSH_RAID", value );
		}
	}
	public static int latest_stamp
	{
		get
		{
			return PlayerPrefs.GetInt( "N_LATEST_STAMP", 0 );
		}
		set
		{
			PlayerPrefs.SetInt("N_LATEST_STAMP", value );
		}
	}
	public static bool LastTower
    {
		get
		{
			// Defaults to true when nothing is stored.
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_LAST_TOWER", "True") );
		}
		set
		{
			PlayerPrefs.SetString ("N_LAST_TOWER", value.ToString ());
		}
	}

	public static bool GetSkillLock( TroopType troop_Base, byte slot, int skillSlot )
    {
		// Only slots 1..5 and skill slots 1..3 are stored; outside that range the lock reads as
		// false without touching PlayerPrefs. The key joins the TroopType member name, slot and
		// skill slot, so slot 2, skill slot 3 ends in "_2_3" and renaming a TroopType member
		// orphans its saved locks.
		if (slot > 0 && slot < 6 && skillSlot > 0 && skillSlot < 4)
		{
			return PlayerPrefs.GetInt( string.Format("N_SKILL_LOCK_CARDGROUP_{0}_{1}_{2}", troop_Base.ToString(), slot, skillSlot), 0 ) > 0 ? true : false;
        }
		return false;
	}

	public static void SetSkillLock( TroopType troop_Base, byte slot, int skillSlot, bool skillLock )
    {
		// Uses the same range check as GetSkillLock, so out-of-range arguments are ignored
		// silently; the lock is stored as 1 or 0.
		if (slot > 0 && slot < 6 && skillSlot > 0 && skillSlot < 4)
		{
			PlayerPrefs.SetInt( string.Format("N_SKILL_LOCK_CARDGROUP_{0}_{1}_{2}", troop_Base.ToString(), slot, skillSlot ), skillLock ? 1 : 0 );
        }
	}

	public static string Permissions_READ_EXTERNAL_STORAGE
	{
		get
		{
			// Returns null until the setter has run once.
			return PlayerPrefs.GetString( "android.permission.READ_EXTERNAL_STORAGE", null );
		}
		set
		{
			// The assigned value is ignored: the status is queried from NPermissionInterface at
			// assignment time and its ToString text is stored under the permission name itself.
			PlayerPrefs.SetString( "android.permission.READ_EXTERNAL_STORAGE", NPermissionInterface.GetAndroidPermissionStatus( "android.permission.READ_EXTERNAL_STORAGE" ).ToString() );
		}
	}
	public static string Permissions_WRITE_EXTERNAL_STORAGE
	{
		get
		{
			return PlayerPrefs.GetString( "android.permission.WRITE_EXTERNAL_STORAGE", null );
		}
		set
		{
			PlayerPrefs.SetString( "android.permission.WRITE_EXTERNAL_STORAGE", NPermissionInterface.GetAndroidPermissionStatus( "android.permission.WRITE_EXTERNAL_STORAGE" ).ToString() );
		}
	}
	public static string Permissions_READ_PHONE_STATE
	{
		get
		{
			return PlayerPrefs.GetString( "android.permission.READ_PHONE_STATE", null );
		}
		set
		{
			PlayerPrefs.SetString( "android.permission.READ_PHONE_STATE", NPermissionInterface.GetAndroidPermissionStatus( "android.permission.READ_PHONE_STATE" ).ToString() );
		}
	}

	// event
	public static bool Event_Mission_Code_1
    {
		get
		{
			// Event and review flags all default to false until set.
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_MISSION_CODE_1", "False") );
		}
		set
		{
			PlayerPrefs.SetString ("N_MISSION_CODE_1", value.ToString ());
		}
	}

	public static bool Review_Possible
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_REVIEW_POSSIBLE", "False") );
		}
		set
		{
			PlayerPrefs.SetString ("N_REVIEW_POSSIBLE", value.ToString ());
		}
	}

	public static bool Review_Later
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_REVIEW_LATER", "False") );
		}
		set
		{
			PlayerPrefs.SetString ("N_REVIEW_LATER", value.ToString ());
		}
	}

	public static bool AdBrix_TutorialStart
    {
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_ADBRIX_TUTORIAL_START", "False") );
		}
		set
		{
			PlayerPrefs.SetString ("N_ADBRIX_TUTORIAL_START", value.ToString ());
		}
	}
	public static bool AdBrix_TutorialEnd
    {
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_ADBRIX_TUTORIAL_END", "False") );
		}
		set
		{
			PlayerPrefs.SetString ("N_ADBRIX_TUTORIAL_END", value.ToString ());
		}
	}
	public static bool AdBrix_NickName
    {
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_ADBRIX_TUTORIAL_NICKNAME", "False") );
		}
		set
		{
			PlayerPrefs.SetString ("N_ADBRIX_TUTORIAL_NICKNAME", value.ToString ());
		}
	}

	public static bool Account1stDone
	{
		get
		{
			return NEncoder.StrToBool ( PlayerPrefs.GetString ("N_ACCOUNT_1ST_DONE", "False") );
		}
		set
		{
			PlayerPrefs.SetString ("N_ACCOUNT_1ST_DONE", value.ToString ());
		}
	}

	public static string LastInvadeNickName
	{
		get
		{
			// Empty string when nothing is stored.
			return PlayerPrefs.GetString("N_LAST_INVADE_NICKNAME", string.Empty);
		}
		set
		{
			PlayerPrefs.SetString("N_LAST_INVADE_NICKNAME", value);
		}
	}
	//--------------------------------------------------------------------------
	public static void Clear()
	{
		// Resets only login state, the platform codes, the last deck and the per-slot progress
		// keys; all other settings keep their stored values.
		IsUserLogined = false;
		LoginPlatformCode = 0;
		LinkedPlatformCode = 0;
		LastDeck = 1;
		// Walks LastPlayWorld through LastPlayDifficulty inclusive by integer value, so the enum values between them
		// must be contiguous. The keys are built from the enum member names, so renaming a member
		// leaves its old saved values behind.
		for ( int Data = ( int )( NSaveData.LastPlayWorld ); Data <= ( int )( NSaveData.LastPlayDifficulty ); Data++ )
		{
			NSaveData Slot = ( NSaveData )( Data );
			// Writes 0 rather than deleting the keys, so they stay present in PlayerPrefs
			// afterwards.
			PlayerPrefs.SetInt( "Adv" + Slot.ToString(), 0 );
			PlayerPrefs.SetInt( "Story" + Slot.ToString(), 0 );
		}
	}
	public static string smDeviceName;
	public static void FindOutDeviceName()
	{
		// Overwritten on every call with the raw model string, also when the first-run branch
		// below is skipped.
		smDeviceName = SystemInfo.deviceModel;
		int DeviceGraphic = GragrapicQuality;
		if( DeviceGraphic < 0 )
		{
			DeviceGraphic = FindSpecGrapic( smDeviceName );
			if( DeviceGraphic < 0 )
			{
				// Models missing from FindSpecGrapic's lists get the high setting.
				DeviceGraphic = ( int )( NQualitySetting.SQL_HIGH );				
			}
			GragrapicQuality = DeviceGraphic;
			// Maps quality one step down onto the resolution options and clamps into the option
			// range; this relies on the integer ordering of NQualitySetting and
			// ScreenResolutionOption lining up.
			ScreenResolution = Mathf.Clamp( DeviceGraphic - 1, ( int )( ScreenResolutionOption.FPR_LOW ), ( int )( ScreenResolutionOption.FPR_HIGH ) );
			UpdateGragrapicQuality();
			// Needs m_OriginalWidth and m_OriginalHeight already captured by Awake, otherwise it
			// scales from the 960x640 placeholder.
			UpdateScreenResolution();
		}
	}
	public static int FindSpecGrapic( string keyValue )
	{
		// Substring matches against the model string; the first group that matches decides, and -1
		// tells the caller that no rule applied.
		if( ( keyValue.IndexOf( "samsung SM-G930" ) >= 0 ) ||
			( keyValue.IndexOf( "samsung SM-N930" ) >= 0 ) ||
			( keyValue.IndexOf( "samsung SM-G920" ) >= 0 ) ||
			( keyValue.IndexOf( "samsung SM-G928" ) >= 0 ) ||
			( keyValue.IndexOf( "samsung SM-N920" ) >= 0 ) )
		{
			return ( int )( NQualitySetting.SQL_HIGH );
		}
		else if(	( keyValue.IndexOf( "samsung SHV-E250" ) >= 0 ) ||
			( keyValue.IndexOf( "LGE LG-F600" ) >= 0 ) )
		{
			return ( int )( NQualitySetting.SQL_MIDDLE_HGGH );
		}
		else if(	( keyValue.IndexOf( "samsung SHV-E210" ) >= 0 ) ||
			( keyValue.IndexOf( "samsung SM-G710" ) >= 0 ) )
		{
			return ( int )( NQualitySetting.SQL_VERYLOW );
		}
		return -1;
	}
	public static void DeviceNameToIosProductName()
	{
		// Exact whole-string comparisons only; a model with no entry leaves smDeviceName as it
		// was, which is still null if FindOutDeviceName has not run.
		string DeviceModel = SystemInfo.deviceModel;
		if( string.Compare(DeviceModel, "iPhone1,1" ) == 0 )		smDeviceName = "iPhone";
		else if( string.Compare(DeviceModel, "iPhone1,2" ) == 0 )	smDeviceName = "iPhone 3G";
		else if( string.Compare(DeviceModel, "iPhone2,1" ) == 0 )	smDeviceName = "iPhone 3GS";
		else if( string.Compare(DeviceModel, "iPhone3,1" ) == 0 )	smDeviceName = "iPhone 4 (GSM)";
		else if( string.Compare(DeviceModel, "iPhone3,3" ) == 0 )	smDeviceName = "iPhone 4 (CDMA)";
		else if( string.Compare(DeviceModel, "iPhone4,1" ) == 0 )	smDeviceName = "iPhone 4S";
		else if( string.Compare(DeviceModel, "iPhone5,1" ) == 0 )	smDeviceName = "iPhone 5 (A1428)";
		else if( string.Compare(DeviceModel, "iPhone5,2" ) == 0 )	smDeviceName = "iPhone 5 (A1429)";
		else if( string.Compare(DeviceModel, "iPhone5,3" ) == 0 )	smDeviceName = "iPhone 5c (A1456/A1532)";
		else if( string.Compare(DeviceModel, "iPhone5,4" ) == 0 )	smDeviceName = "iPhone 5c (A1507/A1516/A1529)";
		else if( string.Compare(DeviceModel, "iPhone6,1" ) == 0 )	smDeviceName = "iPhone 5s (A1433/A1453)";
		else if( string.Compare(DeviceModel, "iPhone6,2" ) == 0 )	smDeviceName = "iPhone 5s (A1457/A1518/A1530)";
		else if( string.Compare(DeviceModel, "iPhone7,1" ) == 0 )	smDeviceName = "iPhone 6 Plus";
		else if( string.Compare(DeviceModel, "iPhone7,2" ) == 0 )	smDeviceName = "iPhone 6";
		else if( string.Compare(DeviceModel, "iPhone8,1" ) == 0 )	smDeviceName = "iPhone 6s";
		else if( string.Compare(DeviceModel, "iPhone8,2" ) == 0 )	smDeviceName = "iPhone 6s Plus";
		else if( string.Compare(DeviceModel, "iPhone8,4" ) == 0 )	smDeviceName = "iPhone SE";
		else if( string.Compare(DeviceModel, "iPhone9,1" ) == 0 )	smDeviceName = "iPhone 7 (A1660/A1779/A1780)";
		else if( string.Compare(DeviceModel, "iPhone9,2" ) == 0 )	smDeviceName = "iPhone 7 Plus (A1661/A1785/A1786)";
		else if( string.Compare(DeviceModel, "iPhone9,3" ) == 0 )	smDeviceName = "iPhone 7 (A1778)";
		else if( string.Compare(DeviceModel, "iPhone9,4" ) == 0 )	smDeviceName = "iPhone 7 Plus (A1784)";
		else if( string.Compare(DeviceModel, "iPad1,1" ) == 0 )		smDeviceName = "iPad";
		else if( string.Compare(DeviceModel, "iPad2,1" ) == 0 )		smDeviceName = "iPad 2 (Wi-Fi)";
		else if( string.Compare(DeviceModel, "iPad2,2" ) == 0 )		smDeviceName = "iPad 2 (GSM)";
		else if( string.Compare(DeviceModel, "iPad2,3" ) == 0 )		smDeviceName = "iPad 2 (CDMA)";
		else if( string.Compare(DeviceModel, "iPad2,4" ) == 0 )		smDeviceName = "iPad 2 (Wi-Fi, revised)";
		else if( string.Compare(DeviceModel, "iPad2,5" ) == 0 )		smDeviceName = "iPad mini (Wi-Fi)";
		else if( string.Compare(DeviceModel, "iPad2,6" ) == 0 )		smDeviceName = "iPad mini (A1454)";
		else if( string.Compare(DeviceModel, "iPad2,7" ) == 0 )		smDeviceName = "iPad mini (A1455)";
		else if( string.Compare(DeviceModel, "iPad3,1" ) == 0 )		smDeviceName = "iPad (3rd gen, Wi-Fi)";
		else if( string.Compare(DeviceModel, "iPad3,2" ) == 0 )		smDeviceName = "iPad (3rd gen, Wi-Fi+LTE Verizon)";
		else if( string.Compare(DeviceModel, "iPad3,3" ) == 0 )		smDeviceName = "iPad (3rd gen, Wi-Fi+LTE AT&T)";
		else if( string.Compare(DeviceModel, "iPad3,4" ) == 0 )		smDeviceName = "iPad (4th gen, Wi-Fi)";
		else if( string.Compare(DeviceModel, "iPad3,5" ) == 0 )		smDeviceName = "iPad (4th gen, A1459)";
		else if( string.Compare(DeviceModel, "iPad3,6" ) == 0 )		smDeviceName = "iPad (4th gen, A1460)";
		else if( string.Compare(DeviceModel, "iPad4,1" ) == 0 )		smDeviceName = "iPad Air (Wi-Fi)";
		else if( string.Compare(DeviceModel, "iPad4,2" ) == 0 )		smDeviceName = "iPad Air (Wi-Fi+LTE)";
		else if( string.Compare(DeviceModel, "iPad4,3" ) == 0 )		smDeviceName = "iPad Air (Rev)";
		else if( string.Compare(DeviceModel, "iPad4,4" ) == 0 )		smDeviceName = "iPad mini 2 (Wi-Fi)";
		else if( string.Compare(DeviceModel, "iPad4,5" ) == 0 )		smDeviceName = "iPad mini 2 (Wi-Fi+LTE)";
		else if( string.Compare(DeviceModel, "iPad4,6" ) == 0 )		smDeviceName = "iPad mini 2 (Rev)";
		else if( string.Compare(DeviceModel, "iPad4,7" ) == 0 )		smDeviceName = "iPad mini 3 (Wi-Fi)";
		else if( string.Compare(DeviceModel, "iPad4,8" ) == 0 )		smDeviceName = "iPad mini 3 (A1600)";
		else if( string.Compare(DeviceModel, "iPad4,9" ) == 0 )		smDeviceName = "iPad mini 3 (A1601)";
		else if( string.Compare(DeviceModel, "iPad5,1" ) == 0 )		smDeviceName = "iPad mini 4 (Wi-Fi)";
		else if( string.Compare(DeviceModel, "iPad5,2" ) == 0 )		smDeviceName = "iPad mini 4 (Wi-Fi+LTE)";
		else if( string.Compare(DeviceModel, "iPad5,3" ) == 0 )		smDeviceName = "iPad Air 2 (Wi-Fi)";
		else if( string.Compare(DeviceModel, "iPad5,4" ) == 0 )		smDeviceName = "iPad Air 2 (Wi-Fi+LTE)";
		else if( string.Compare(DeviceModel, "iPad6,3" ) == 0 )		smDeviceName = "iPad Pro (9.7 inch) (Wi-Fi)";
		else if( string.Compare(DeviceModel, "iPad6,4" ) == 0 )		smDeviceName = "iPad Pro (9.7 inch) (Wi-Fi+LTE)";
		else if( string.Compare(DeviceModel, "iPad6,7" ) == 0 )		smDeviceName = "iPad Pro (12.9 inch, Wi-Fi)";
		else if( string.Compare(DeviceModel, "iPad6,8" ) == 0 )		smDeviceName = "iPad Pro (12.9 inch, Wi-Fi+LTE)";
		else if( string.Compare(DeviceModel, "iPod1,1" ) == 0 )		smDeviceName = "iPod touch";
		else if( string.Compare(DeviceModel, "iPod2,1" ) == 0 )		smDeviceName = "iPod touch (2nd gen)";
		else if( string.Compare(DeviceModel, "iPod3,1" ) == 0 )		smDeviceName = "iPod touch (3rd gen)";
		else if( string.Compare(DeviceModel, "iPod4,1" ) == 0 )		smDeviceName = "iPod touch (4th gen)";
		else if( string.Compare(DeviceModel, "iPod5,1" ) == 0 )		smDeviceName = "iPod touch (5th gen)";
		else if( string.Compare(DeviceModel, "iPod7,1" ) == 0 )		smDeviceName = "iPod touch (6th gen)";
    }
	void Awake()
	{
		// Static registration plus DontDestroyOnLoad keeps this instance and the settings it
		// applied alive across scene loads.
		sm_Instance = this;
		DontDestroyOnLoad( gameObject );

		// Audio volumes apply only if NAudioManager already exists at this point.
		UpdateVolumeEffect ();
		UpdateVolumeMusic ();
		UpdateGragrapicQuality();
		UpdateRenderFrame();

		// Captured before any Screen.SetResolution call, so later resolution changes scale from
		// the native size rather than from a size this class set.
		m_OriginalWidth = Screen.width;
		m_OriginalHeight = Screen.height;
		// On a first run the quality is still -1, so resolution is left for FindOutDeviceName,
		// which stores quality and resolution and then applies both.
		if( GragrapicQuality >= 0 )
		{
			UpdateScreenResolution();
		}
	}

	protected void Start ()
	{
	}

	protected void OnDestroy()
	{
	}
}
