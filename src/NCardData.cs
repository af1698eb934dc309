/*
 * Defines the row types for static game data: card definitions, card emotion tables, troop
 * formations with equipment, spawn waves, override decks and traps. Numeric id fields hold
 * references that getter properties resolve through NDataManager.sm_Instance on every read, so
 * these rows keep no cached lookups and need that singleton to be loaded. NCardData also has
 * static helpers. They parse table strings into enums with a None fallback, give localized labels
 * and colors, and do enhancement arithmetic in which EnhancePoint feeds every point-to-level
 * conversion. NSpawnTroopData resolves a class id by walking its troop ids into NTroopData, which
 * pairs class slots with card slots by position.
 */
using static NConstantsCS;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


/// <summary>
/// One card definition row; fields suffixed Id or NsId are keys that the properties and getters
/// below resolve or localize when called.
/// </summary>
[Serializable]
public class NCardData
{
	public int	m_CardIndex;
	public int	m_InitGrade;
	public int m_CardGroup;
	public string m_CardDesignationNsId;
	public string m_CardNameNsId;
	public string m_CardDescNsId;
	public NAttribute m_Attribute;
	public NJobType m_JobType;
	public int m_CardKinds;
	public bool	m_bShow;
	public NCardClass m_CardClass;
	public string m_AcquireNsId;
	public int	m_DemoteIdx;
	public int	m_PromoteIdx;
	public string m_IconSpriteName;
	public int	m_IconAtlasPathId;
	public int	m_BaseSkillDataId0;
	public int	m_BaseSkillDataId1;
	public int	m_BaseSkillDataId2;
	public int	m_ActiveSkillDataId0;
	public int	m_ActiveSkillDataId1;
	public int	m_ActiveSkillDataId2;
	public int	m_ActiveSkillDataId3;
	public int	m_ActiveSkillDataId4;
	public int	m_UltimateSkillDataId;
	public int	m_LeaderSkillDataId;
	public int	m_CriticalSkillDataId;
	public int m_ModelPath;
	public int[] m_ItemRecommandIndex;
	public bool m_LockMount;
	public float m_Radius;
	public float m_Height;
	public float m_HitHeight;
	public float m_ViewHeight;
	public float m_Scale;
	public int m_CardFactorId;
	public int m_AbilityDataId;
	public int m_AiDataId;
	public float m_AbilityAmp;
	public float m_AbilityAmpMon;
	/// <summary>
	/// Defaults to 1, which matches EnhancePoint's default and the lower bound it clamps its
	/// multiplier to.
	/// </summary>
	public float m_EnhanceAmp = 1f;
	
	/// <summary>
	/// Each of these reads does a fresh FindSkillData lookup, so store the result locally when it
	/// is used more than once.
	/// </summary>
	public NSkillData m_UltimateSkillData        { get { return NDataManager.sm_Instance.FindSkillData(m_UltimateSkillDataId); } }
	public NSkillData m_LeaderSkillData          { get { return NDataManager.sm_Instance.FindSkillData(m_LeaderSkillDataId); } }
	public NSkillData m_CriticalSkillData        { get { return NDataManager.sm_Instance.FindSkillData(m_CriticalSkillDataId); } }

	/// <summary>
	/// Builds a new three-entry array and does three lookups on every read; entries keep the order
	/// of ids 0, 1 and 2, and callers such as GetBaseTargetingType still check an entry for null.
	/// </summary>
	public NSkillData[] m_BaseSkillDatas	{ get { return new NSkillData[] { 
		NDataManager.sm_Instance.FindSkillData( m_BaseSkillDataId0 ), 
		NDataManager.sm_Instance.FindSkillData( m_BaseSkillDataId1 ), 
		NDataManager.sm_Instance.FindSkillData( m_BaseSkillDataId2 ) }; } }
	
	/// <summary>
	/// Same pattern as the base skills, with five entries in the order of ids 0 to 4, rebuilt on
	/// each read.
	/// </summary>
	public NSkillData[] m_ActiveSkillDatas	{ get { return new NSkillData[] { 
		NDataManager.sm_Instance.FindSkillData( m_ActiveSkillDataId0 ), 
		NDataManager.sm_Instance.FindSkillData( m_ActiveSkillDataId1 ),
		NDataManager.sm_Instance.FindSkillData( m_ActiveSkillDataId2 ),
		NDataManager.sm_Instance.FindSkillData( m_ActiveSkillDataId3 ),
		NDataManager.sm_Instance.FindSkillData( m_ActiveSkillDataId4 )}; } }

	public NCardFactorData m_CardFactor { get { return NDataManager.sm_Instance.FindCardFactorData( m_CardFactorId ); } }
	public NAbilityData m_AbilityData   { get { return NDataManager.sm_Instance.FindAbilityData( m_AbilityDataId ); } }
	public NAiData m_AiData	  			{ get { return NDataManager.sm_Instance.FindAiData( m_AiDataId ); } }

	/// <summary>
	/// Turns the numeric id into a path through the data manager's string map; GetCardAtlas loads
	/// the asset from this path.
	/// </summary>
	public string m_IconAtlasPath { get { return NDataManager.sm_Instance.FindStringDataMap(m_IconAtlasPathId); } }

	/// <summary>
	/// Returns an inactive NPlayer on the User team with its collider off, or null if instantiation
	/// yields nothing; hand it back to ReturnDummyPlayer so the object gets destroyed.
	/// </summary>
	public static NPlayer GetDummyPlayer()
	{
		NPlayer dummyUserPlayer = null;

		GameObject dummyPlayerObject = UnityEngine.Object.Instantiate(NConstants.sm_Instance.NPlayerPrefab);
		if( dummyPlayerObject != null )
		{
			dummyUserPlayer = dummyPlayerObject.GetComponent<NPlayer>();
			dummyUserPlayer.SetTeamFlag(NTeamFlag.User);
			dummyUserPlayer.SetCollider( false );
			dummyPlayerObject.SetActive( false );
		}

		return dummyUserPlayer;
	}

	public static void ReturnDummyPlayer( NPlayer dummyPlayer )
	{
		if( dummyPlayer != null )
		{
			// Unity's Destroy takes effect at the end of the current frame, so the object still
			// exists until then.
			GameObject.Destroy( dummyPlayer.gameObject );
		}
	}
	/// <summary>
	/// Unlike GetDummyPlayer, this returns the raw active GameObject, with no team or collider
	/// setup, and it logs and returns null when the prefab is unset.
	/// </summary>
	public static GameObject CreatePlayer()
	{
		if (NConstants.sm_Instance.NPlayerPrefab == null)
		{
			Debug.Log("NConstants.sm_Instance.NPlayerPrefab is null.");
			return null;
		}
		return UnityEngine.Object.Instantiate( NConstants.sm_Instance.NPlayerPrefab );
	}

	public UIAtlas GetCardAtlas()
	{
		UIAtlas icon = null;
		// Loads the prefab at the resolved atlas path with the Mortality_LoadStep caching type;
		// the result is null if the load fails or the object has no UIAtlas component.
		GameObject iconObject = AssetLoader.LoadAsset<GameObject>( m_IconAtlasPath, true, GameLoad.CachingType.Mortality_LoadStep);
		if( iconObject != null )
		{
			icon = iconObject.GetComponent<UIAtlas>();
		}
		return icon;
	}
	
	public string GetCardSpriteName()
	{
		return m_IconSpriteName;
	}
	
	/// <summary>
	/// isGame becomes true when a game manager exists and its state comes before
	/// State_1010_CutScene_Intertitle in enum order, or when the mode is Challenge or PvPFriend in
	/// any state; with no manager it stays false and the "_l" variant path is returned.
	/// </summary>
	public string GetModelPath()
	{
		bool isGame = false;
		if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_GameState < NGameState.State_1010_CutScene_Intertitle)
		{
			isGame = true;
		}

		if (NGameManager.sm_GameManager != null)
		{
			if (NGameManager.sm_GameManager.GetGameMode() == NGameMode.Challenge || 
			    NGameManager.sm_GameManager.GetGameMode() == NGameMode.PvPFriend)
			{
				isGame = true;
			}
		}

		return GetModelPath(isGame);
	}

	/// <summary>
	/// With isGame false, "_l" is inserted before the extension, e.g. "Models/Hero.prefab" becomes
	/// "Models/Hero_l.prefab"; a path with no directory part gets a leading "/", and an empty path
	/// is returned unchanged.
	/// </summary>
	public string GetModelPath(bool isGame)
	{
		string modelPath = string.Empty;

		// Without a data manager, modelPath stays empty and both branches below leave it empty.
		if (NDataManager.sm_Instance)
		{
			modelPath = NDataManager.sm_Instance.FindStringDataMap(m_ModelPath);
		}
		if (isGame == false)
		{
			if (modelPath != null && modelPath.Length > 0)
			{
				string path = Path.GetDirectoryName(modelPath);
				string filename = Path.GetFileNameWithoutExtension(modelPath);
				string extension = Path.GetExtension(modelPath);

				modelPath = string.Format("{0}/{1}_l{2}", path, filename, extension);
			}
		}

		return modelPath;
	}

	/// <summary>
	/// Uses a looser rule than GetModelPath(): isGame is true whenever a game manager exists,
	/// whatever its state or mode.
	/// </summary>
	public string GetModelName()
	{
		return GetModelName( NGameManager.sm_GameManager != null );
	}

	/// <summary>
	/// Strips one extension by LastIndexOf, then GetFileNameWithoutExtension strips another along
	/// with the directory; e.g. "Models/Hero.prefab" gives "Models/Hero" and then "Hero", while
	/// "Models/a.b.prefab" ends as "a".
	/// </summary>
	public string GetModelName(bool isGame)
	{
		string modelPath = GetModelPath( isGame );
		if( modelPath.LastIndexOf( "." ) >= 0 )
		{
			modelPath = modelPath.Substring( 0, modelPath.LastIndexOf( "." ) );
		}

		return Path.GetFileNameWithoutExtension(modelPath);
	}

	
	/// <summary>
	/// These localizing getters return an empty string instead of calling Localize when their key
	/// is null or empty.
	/// </summary>
	public string GetAcquireNS()
	{
		if( string.IsNullOrEmpty( m_AcquireNsId) == false )
		{
			return NUtil.Localize( ""+m_AcquireNsId );
		}
		else
		{
			return string.Empty;
		}
	}
	
	public string GetCardDescNS()
	{
		if( string.IsNullOrEmpty( m_CardDescNsId) == false )
		{
			return NUtil.Localize( ""+m_CardDescNsId);
		}
		else
		{
			return string.Empty;
		}
	}

	public string GetCardGradeNS()
	{
		// The localized template receives m_InitGrade as argument {0}.
		return string.Format( NUtil.Localize("Format_Hero_Grade"), m_InitGrade ) ;
	}
	
		
	public string GetCardGradeNameNS()
	{
		if( string.IsNullOrEmpty( m_CardNameNsId) == false )
		{
			// The grade fills {0} and the localized name fills {1}; with no name key, the result
			// is empty even though a grade exists.
			return string.Format( NUtil.Localize("Format_Hero_GradeName"), m_InitGrade, NUtil.Localize(""+m_CardNameNsId) );
		}
		else
		{
			return string.Empty;
		}
	}
	
	public string GetCardNameNS()
	{
		if( string.IsNullOrEmpty( m_CardNameNsId) == false )
		{
			return NUtil.Localize( ""+m_CardNameNsId);
		}
		else
		{
			return string.Empty;
		}
	}
	
	public string GetCardDesignationNS()
	{
		if( string.IsNullOrEmpty( m_CardDesignationNsId) == false )
		{
			return NUtil.Localize( ""+m_CardDesignationNsId);
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Enum.Parse here is case-sensitive and throws on null, empty or unknown names, which are
	/// logged and mapped to None; a numeric string parses to that value even when no member is
	/// defined for it.
	/// </summary>
	public static NJobType StrToJobType( string str )
	{
		NUtil.StrTrim( str, ' ' );
		NJobType type = NJobType.None;
		try
		{
			type = (NJobType)Enum.Parse( typeof( NJobType ), str );
		}
		catch( Exception )
		{
			Debug.LogErrorFormat("StrToJobType Error, Can not find {0}", str);
			return NJobType.None;   
		}
		
		return type;
	}

	public static NCardClass StrToCardClass( string str )
	{
		NUtil.StrTrim( str, ' ' );
		NCardClass type = NCardClass.None;
		try
		{
			type = (NCardClass)Enum.Parse( typeof( NCardClass ), str );
		}
		catch( Exception )
		{
			Debug.LogErrorFormat("StrToCardClass Error, Can not find {0}", str);
			return NCardClass.None;   
		}
		
		return type;
	}

	public static NAttribute StrToAttribute( string str )
	{
		NUtil.StrTrim( str, ' ' );
		NAttribute type = NAttribute.None;
		try
		{
			type = (NAttribute)Enum.Parse( typeof( NAttribute ), str );
		}
		catch( Exception )
		{
			Debug.LogErrorFormat("StrToAttribute Error, Can not find {0}", str);
			return NAttribute.None;   
		}
		
		return type;
	}

	/// <summary>
	/// Only Warrior, Mage and Hunter have labels; every other job, None included, yields an empty
	/// string.
	/// </summary>
	public static string JobTypeToStr( NJobType eType )
	{
		string typeString = string.Empty;

		switch( eType )
		{
		case NJobType.Warrior: 			typeString = NUtil.Localize("Label_Job_Warrior"); 			break;
		case NJobType.Mage: 			typeString = NUtil.Localize("Label_Job_Mage"); 				break;
		case NJobType.Hunter: 			typeString = NUtil.Localize("Label_Job_Hunter"); 			break;		
		}

		return typeString;
	}
	
	/// <summary>
	/// Jobs without a case fall back to white.
	/// </summary>
	public static Color JobColor( NJobType eType )
	{
		Color color = Color.white;	
		
		switch( eType )
		{
		case NJobType.Warrior: 			color = new Color( 0.49411765f, 0.14509805f, 0.1254902f ); 			break;
		case NJobType.Mage: 			color = new Color( 0.42352942f,  0.105882354f, 0.49411765f ); 		break;
		case NJobType.Hunter: 			color = new Color( 0.09803922f, 0.42745098f, 0.05882353f ); 		break;		
		}

		return color;
	}
	
	/// <summary>
	/// Attributes without a case, None included, yield an empty string.
	/// </summary>
	public static string AttributeToStr( NAttribute eType )
	{
		string typeString = string.Empty;
		
		switch( eType )
		{
		case NAttribute.Fire: 			typeString = NUtil.Localize("Label_Attribute_Fire"); 		break;
		case NAttribute.Water: 			typeString = NUtil.Localize("Label_Attribute_Water"); 		break;
		case NAttribute.Wind: 			typeString = NUtil.Localize("Label_Attribute_Wind"); 		break;
		case NAttribute.Earth: 			typeString = NUtil.Localize("Label_Attribute_Earth"); 		break;
		case NAttribute.Dark: 			typeString = NUtil.Localize("Label_Attribute_Dark"); 		break;
		case NAttribute.Light: 			typeString = NUtil.Localize("Label_Attribute_Light"); 		break;
		case NAttribute.Super: 			typeString = NUtil.Localize("Label_Attribute_Super"); 		break;
		}
		
		return typeString;
	}

	/// <summary>
	/// Comparison for descending grade order: a grade 5 card against a grade 3 card returns -1, so
	/// the grade 5 card comes first. Pairs in which either card's ability lookup yields null
	/// compare as equal.
	/// </summary>
	public static int ComparerGradeBig(NCardData a, NCardData b)
	{
		if(a.m_AbilityData != null && b.m_AbilityData != null)
		{
			if (a.m_InitGrade > b.m_InitGrade)
			{
				return -1;
			}
			else if (a.m_InitGrade < b.m_InitGrade)
			{
				return 1;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Ascending counterpart; a null on either side makes the pair compare as equal instead of
	/// ordering it.
	/// </summary>
	public static int ComparerGradeSmall(NCardData a, NCardData b)
	{
		if(a != null && b != null)
		{
			if (a.m_InitGrade < b.m_InitGrade)
			{
				return -1;
			}
			else if (a.m_InitGrade > b.m_InitGrade)
			{
				return 1;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Grade is clamped to 1..6 and the multiplier to 1..5, so grade 0 counts as 1. Grades 1 to 4
	/// give grade² × CARD_ENHANCE_POINT_FACTOR × multiplier, truncated to uint. Grades 5 and 6
	/// multiply in their own grade factor and round up to an int before the multiplier is applied.
	/// </summary>
	public static uint	EnhancePoint( ushort grade, float enhanceAmp = 1.0f )
	{
		enhanceAmp = Mathf.Clamp(enhanceAmp, 1f, 5f);
		grade      = (ushort)Mathf.Clamp(grade, 1, 6);
		
		if (grade == 6)
			return (uint)(Mathf.CeilToInt((grade * grade) * CardEnhanceDefine.CARD_ENHANCE_POINT_FACTOR * ((float)CardEnhanceDefine.CARD_ENHANCE_POINT_FACTOR_6_GRADE)) * enhanceAmp);
		else if (grade == 5)
			return (uint)(Mathf.CeilToInt((grade * grade) * CardEnhanceDefine.CARD_ENHANCE_POINT_FACTOR * ((float)CardEnhanceDefine.CARD_ENHANCE_POINT_FACTOR_5_GRADE)) * enhanceAmp);
		
		return (uint)((grade * grade) * CardEnhanceDefine.CARD_ENHANCE_POINT_FACTOR * enhanceAmp);
	}
	
	/// <summary>
	/// Returns whole levels: the points are floor-divided by the per-level cost at multiplier 1 and
	/// capped at MAX_CARD_ENHANCE_LEVEL. E.g. a per-level cost of 10 with 25 points gives 2, and
	/// zero points gives 0 without a lookup.
	/// </summary>
	public static ushort	EnhancePoint2Enhance( ushort grade, uint point )
	{
		if (point == 0)
			return 0;
		
		uint enhancePoint = NCardData.EnhancePoint (grade);
		
		if (enhancePoint == 0)
			return 0;
		
		return (ushort)Mathf.Clamp(point / enhancePoint, 0, CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL);
	}
	
	/// <summary>
	/// Cost is linear, so level n needs n times the per-level points of the grade at multiplier 1.
	/// </summary>
	public static uint	Enhance2EnhancePoint( ushort grade, ushort enhance )
	{
		return EnhancePoint(grade) * enhance;
	}
	
	/// <summary>
	/// True while the points are below the total needed for MAX_CARD_ENHANCE_LEVEL; at or past that
	/// total, enhancing is reported as impossible.
	/// </summary>
	public static bool	IsEnhancePossible( ushort grade, uint enhancePoint )
	{
		uint nextMinimumEnhancePoint = Enhance2EnhancePoint (grade, CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL);
		return nextMinimumEnhancePoint > enhancePoint ? true : false;
	}
	
	/// <summary>
	/// Outputs the current level and the 0..1 progress toward the next one, and progress stays 0 at
	/// max level. E.g. per-level 10 and 25 points: level 2, the bounds are 20 and 30, 5 of the 10
	/// points are done, so percent is 0.5.
	/// </summary>
	public static void EnhanceCalculator( ushort grade, uint point, ref int enhance, ref float percent )
	{
		ushort curEnhance = EnhancePoint2Enhance (grade, point);
		
		enhance = curEnhance;
		percent = 0;
		
		if (curEnhance >= CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL)
			return;
		
		int curMinimumEnhancePoint = (int)Enhance2EnhancePoint (grade, curEnhance);
		int nextMinimumEnhancePoint = (int)Enhance2EnhancePoint (grade, (ushort)(curEnhance + 1));
		// The clamps keep both differences non-negative, and diffPoint no larger than the span, so
		// percent never leaves 0..1.
		int diffEnhancePoint = Mathf.Clamp(nextMinimumEnhancePoint - curMinimumEnhancePoint, 0, nextMinimumEnhancePoint);
		int diffPoint = Mathf.Clamp((int)point - curMinimumEnhancePoint, 0, diffEnhancePoint);
		
		if (diffEnhancePoint != 0)
			percent = Convert.ToSingle (diffPoint) / Convert.ToSingle(diffEnhancePoint);
	}

	/// <summary>
	/// Grades 1 to 3 and any grade outside 1..6 share white.
	/// </summary>
	public Color GetCardGradeColor()
	{
		switch( m_InitGrade )
		{
		case 1: return Color.white;	break;
		case 2: return Color.white;	break;
		case 3: return Color.white;	break;
		case 4: return Color.magenta;	break;
		case 5: return Color.red;	break;
		case 6: return Color.yellow;	break;
		default: return Color.white;	break;
		}
	}

	/// <summary>
	/// The default case returns opaque white and ignores alpha, while every listed attribute
	/// honours it.
	/// </summary>
	public Color GetCardAttributeColor( float alpha = 1.0f )
	{
		switch( m_Attribute )
		{
		case NAttribute.Fire:  			return new Color(1.0f, 0.0f, 0.0f, alpha); 					break;
		case NAttribute.Water: 			return new Color(0.15f, 0.506f, 1.0f, alpha); 				break;
		case NAttribute.Wind:  			return new Color(0f, 1.0f, 0.929f, alpha); 					break;
		case NAttribute.Earth: 			return new Color(1.0f, 0.584f, 0.0f, alpha); 				break;
		case NAttribute.Dark:  			return new Color(0.69f, 0.478f, 1.0f, alpha); 				break;
		case NAttribute.Light: 			return new Color(0.863f, 1.0f, 0.0f, alpha); 				break;
		case NAttribute.Super: 			return new Color(0.463f, 0.306f, 0.51f, alpha); 			break;
		default: 						return Color.white; 										break;
		}
	}

	/// <summary>
	/// Matches GetCardAttributeColor except for the Water, Dark and Light shades; the default case
	/// likewise ignores alpha.
	/// </summary>
	public Color GetCardAttributeBackColor( float alpha = 1.0f )
	{
		switch( m_Attribute )
		{
		case NAttribute.Fire:  			return new Color(1.0f, 0.0f, 0.0f, alpha); 					break;
		case NAttribute.Water: 			return new Color(0.14f, 0.47f, 1.0f, alpha); 				break;
		case NAttribute.Wind:  			return new Color(0.0f, 1.0f, 0.929f, alpha); 				break;
		case NAttribute.Earth: 			return new Color(1.0f, 0.584f, 0.0f, alpha); 				break;
		case NAttribute.Dark:  			return new Color(0.596f, 0.431f, 0.839f, alpha); 			break;
		case NAttribute.Light: 			return new Color(1.0f, 0.96f, 0.035f, alpha); 				break;
		case NAttribute.Super: 			return new Color(0.463f, 0.306f, 0.51f, alpha); 			break;
		default: 						return Color.white; 										break;
		}
	}
	
	/// <summary>
	/// The three-component Color constructor sets alpha to 1, and unlisted classes, None included,
	/// get white.
	/// </summary>
	public Color GetCardClassColor()
	{
		switch( m_CardClass )
		{
		case NCardClass.D: 				return new Color( 1.0f, 1.0f, 1.0f ); 						break;
		case NCardClass.C: 				return new Color( 0.5f, 1.0f, 0.5f ); 						break;
		case NCardClass.B: 				return new Color( 0.5f, 0.5f, 1.0f ); 						break;
		case NCardClass.A: 				return new Color( 1.0f, 0.5f, 1.0f ); 						break;
		case NCardClass.S: 				return new Color( 1.0f, 0.5f, 0.5f ); 						break;
		default: 						return Color.white; 										break;
		}
	}

	/// <summary>
	/// Takes the targeting type of the first base skill only; None is returned when that slot's
	/// lookup yields null.
	/// </summary>
	public NTargetingType GetBaseTargetingType()
	{
		if( m_BaseSkillDatas != null && m_BaseSkillDatas.Length > 0 && m_BaseSkillDatas[0] != null )
		{
			return m_BaseSkillDatas[0].m_TargetingType;
		}
		
		return NTargetingType.None;
	}
}

/// <summary>
/// Emotion entries for one card group; GetEmotion picks among the entries that match a given
/// emotion, and the level, chance and buff are read by callers.
/// </summary>
public class NCardEmotionData
{
	public class NCardEmotion
	{
		public NEmotion				m_Emotion;
		public int					m_Level;
		public float				m_Chance;
		public NBuffData			m_Buff;
	}
	
	public int					m_CardGroup;
	public int[]				m_TargetCardGroupList;
	public List<NCardEmotion>	m_EmotionList = new List<NCardEmotion>();
	
	/// <summary>
	/// Copies the matching entries into a scratch array sized to the whole list. One match is
	/// returned directly, none gives null, and several are chosen uniformly; e.g. two matches out
	/// of three entries gives Random.Range(0, 2).
	/// </summary>
	public NCardEmotion GetEmotion( NEmotion emotion )
	{
		if( m_EmotionList == null || m_EmotionList.Count == 0 )
		{
			return null;
		}
		
		int emotionCount = 0;
		
		NCardEmotion[] emotionArray = new NCardEmotion[m_EmotionList.Count];
		foreach( NCardEmotion element in m_EmotionList )
		{
			if( element.m_Emotion == emotion )
			{
				emotionArray[emotionCount++] = element;
			}
		}
		
		if( emotionCount == 1 )
		{
			return emotionArray[0];
		}
		else if( emotionCount == 0 )
		{
			return null;
		}
		
		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// emotionCount - 1 of the matched array.
		return emotionArray[ UnityEngine.Random.Range( 0, emotionCount ) ];
	}
}

/// <summary>
/// Five positional slots: class id slot i pairs with card id slot i, and each NEquip names the card
/// it belongs to by index.
/// </summary>
[Serializable]
public class NTroopData
{
	[Serializable]
	public class NEquip
	{
		public int	m_CardIndex;
		public int	m_Item0;
		public int	m_Item1;
		
		/// <summary>
		/// A new two-entry array on each read, item 0 first.
		/// </summary>
		public int[] m_ItemList { get { return new int[] { m_Item0, m_Item1 }; } }
	}

	public int			m_TroopIndex;
	public NFormationType m_CampType;
	public int m_ClassListId0;
	public int m_ClassListId1;
	public int m_ClassListId2;
	public int m_ClassListId3;
	public int m_ClassListId4;
	public int m_CardListId0;
	public int m_CardListId1;
	public int m_CardListId2;
	public int m_CardListId3;
	public int m_CardListId4;

	public NEquip m_Equip0;
	public NEquip m_Equip1;
	public NEquip m_Equip2;
	public NEquip m_Equip3;
	public NEquip m_Equip4;

	public int[] m_ClassList        { get { return new int[] { m_ClassListId0, m_ClassListId1, m_ClassListId2, m_ClassListId3, m_ClassListId4 }; } }
	public int[] m_CardList         { get { return new int[] { m_CardListId0, m_CardListId1, m_CardListId2, m_CardListId3, m_CardListId4 }; } }

	/// <summary>
	/// Checks the slots in order 0 to 4 and returns the first equip whose card index matches, so
	/// with duplicates the earliest slot wins; null if none match.
	/// </summary>
	public NEquip GetEquip( int cardIndex )
	{
		if ( m_Equip0 != null && m_Equip0.m_CardIndex == cardIndex ) return m_Equip0;
		if ( m_Equip1 != null && m_Equip1.m_CardIndex == cardIndex ) return m_Equip1;
		if ( m_Equip2 != null && m_Equip2.m_CardIndex == cardIndex ) return m_Equip2;
		if ( m_Equip3 != null && m_Equip3.m_CardIndex == cardIndex ) return m_Equip3;
		if ( m_Equip4 != null && m_Equip4.m_CardIndex == cardIndex ) return m_Equip4;
		
		return null;
	}

	/// <summary>
	/// Keeps, in slot order, only the equips with at least one positive item id, so slots that are
	/// all zero or negative are left out.
	/// </summary>
	public List<NEquip> GetEquipList()
	{
		List<NEquip> equipList = new List<NEquip>();
		if ( m_Equip0 != null && (m_Equip0.m_Item0 > 0 || m_Equip0.m_Item1 > 0) ) equipList.Add( m_Equip0 );
		if ( m_Equip1 != null && (m_Equip1.m_Item0 > 0 || m_Equip1.m_Item1 > 0) ) equipList.Add( m_Equip1 );
		if ( m_Equip2 != null && (m_Equip2.m_Item0 > 0 || m_Equip2.m_Item1 > 0) ) equipList.Add( m_Equip2 );
		if ( m_Equip3 != null && (m_Equip3.m_Item0 > 0 || m_Equip3.m_Item1 > 0) ) equipList.Add( m_Equip3 );
		if ( m_Equip4 != null && (m_Equip4.m_Item0 > 0 || m_Equip4.m_Item1 > 0) ) equipList.Add( m_Equip4 );
		return equipList;
	}
	
	/// <summary>
	/// Same parse-or-None pattern as NCardData's converters; it reads no instance state.
	/// </summary>
	public NFormationType StrToCampType( string str )
	{
		NUtil.StrTrim( str, ' ' );
		NFormationType type = NFormationType.FormationType_None;
		try
		{
			type = (NFormationType)Enum.Parse( typeof( NFormationType ), str );
		}
		catch( Exception )
		{
			Debug.LogErrorFormat("StrToCampType Error, Can not find {0}", str);
			return NFormationType.FormationType_None;   
		}
		
		return type;
	}

	/// <summary>
	/// Finds the first class slot equal to classId and looks up the card id in the same slot. The
	/// search stops at that slot even when the card lookup yields null.
	/// </summary>
	public NCardData FindCardDataByClass( int classId )
	{
		if( m_ClassList == null || m_ClassList.Length == 0 )
			return null;

		NCardData cardData = null;
		for( int i = 0 ; i < m_ClassList.Length ; ++ i )
		{
			if( m_ClassList[i] == classId )
			{
				if( i < m_CardList.Length )
				{
					cardData = NDataManager.sm_Instance.FindCardData( m_CardList[i] );
				}
				break;
			}
		}

		return cardData;
	}
}

[Serializable]
public class NSpawnTroopData
{
	public int				m_WaveCutSceneDataId;
	
	public 	NWavePurpose	m_WavePurpose;
	public  int				m_PurposeValue;
	
	public int				m_Troop0;
	public int				m_Troop1;
	public int				m_Troop2;
	public int				m_Troop3;
	public int				m_Troop4;

	public int				m_Trap0;
	public int				m_Trap1;
	public int				m_Trap2;
	public int				m_Trap3;
	public int				m_Trap4;

	/// <summary>
	/// Keeps only positive ids in slot order, so zero marks an empty slot and later ids move up;
	/// e.g. troops 0, 12, 0, 7, 0 give [12, 7]. A new list is built on each read.
	/// </summary>
	public List<int>	m_TroopList
	{ 
		get 
		{ 
			List<int> tempList = new List<int>();
			
			if(m_Troop0 > 0)
			{
				tempList.Add(m_Troop0);
			}
			
			if(m_Troop1 > 0)
			{
				tempList.Add(m_Troop1);
			}
			
			if(m_Troop2 > 0)
			{
				tempList.Add(m_Troop2);
			}
			
			if(m_Troop3 > 0)
			{
				tempList.Add(m_Troop3);
			}
			
			if(m_Troop4 > 0)
			{
				tempList.Add(m_Troop4);
			}
			
			return tempList; 
		} 
	}

	/// <summary>
	/// Same filtering as m_TroopList, applied to the five trap ids.
	/// </summary>
	public List<int>	m_TrapList
	{ 
		get 
		{ 
			List<int> tempList = new List<int>(); 
			
			if(m_Trap0 > 0)
			{
				tempList.Add(m_Trap0);
			}
			
			if(m_Trap1 > 0)
			{
				tempList.Add(m_Trap1);
			}
			
			if(m_Trap2 > 0)
			{
				tempList.Add(m_Trap2);
			}
			
			if(m_Trap3 > 0)
			{
				tempList.Add(m_Trap3);
			}
			
			if(m_Trap4 > 0)
			{
				tempList.Add(m_Trap4);
			}
			
			return tempList; 
		} 
	}

	/// <summary>
	/// Walks the troop ids in slot order and skips ids with no troop data. The first troop that
	/// resolves the class wins, and null is returned when none does.
	/// </summary>
	public NCardData FindCardDataByClass( int classId )
	{
		NCardData cardData = null;
		
		foreach( int spawn in m_TroopList )
		{
			NTroopData troop = NDataManager.sm_Instance.FindTroopData( spawn );
			if( troop != null )
			{
				cardData = troop.FindCardDataByClass( classId );
				if( cardData != null )
				{
					break;
				}
			}
		}

		return cardData;
	}

	/// <summary>
	/// Resolved through the data manager on every read, like the other id-backed properties.
	/// </summary>
	public NCutSceneData m_WaveCutSceneData { get { return NDataManager.sm_Instance.FindCutSceneData( m_WaveCutSceneDataId ); } }
}

[Serializable]
public class NOverrideDeck
{
	public int m_CardIndex;
	public int m_SlotPostion;
	public int m_Wave;
	public bool m_Once;
	public int m_Level;
}

/// <summary>
/// Unlike the other rows, this one holds NCardData objects directly instead of ids, so reading it
/// does no lookup. The array and reference fields stay null until assigned.
/// </summary>
[Serializable]
public class NTrapData
{
	public int				m_TrapIndex;
	public NCardData[]		m_EpicDataList 			= null;
	public int[]			m_EpicSocialList 		= null;
	public int[] 			m_EpicLevelList 		= null;
	public NCardData		m_TrapData 				= null;
	public int				m_TrapLevel				= 0;
	public string			m_TrapCinePath			= null;
}
