/*
 * Gathers small table row types for towers, AI tuning, points per hero grade and enhance level,
 * tutorials and post senders. The row types with name keys expose a getter that localizes the key.
 */
using System ;
using System.Collections.Generic ;

/// <summary>
/// 탑 정보.
/// </summary>
[Serializable]
public class NTowerData
{
    ///보스 인덱스
    public Int32 m_TowerIndex;
    ///보스명
    public string m_TowerNameNs;
    public NAttribute m_Attribute;
	public int m_AngelStageBegin ;
	public int m_DragonStageBegin ;

	/// <summary>
	/// A null or empty key returns an empty string without calling Localize.
	/// </summary>
	public string GetTowerNameNS()
	{
		if( string.IsNullOrEmpty(m_TowerNameNs) )
		{
			return string.Empty;
		}
		else
		{
			return NUtil.Localize( m_TowerNameNs.ToString() );
		}
	}
}

[Serializable]
public class NAiData
{
	public Int32 m_AiIndex ;
	/// <summary>
	/// Evade and skill each carry a chance and a min/max cooldown pair.
	/// </summary>
	public float m_EvadeChance ;
	public float m_EvadeCoolMin ;		// min
	public float m_EvadeCoolMax ;		// max	  
	public float m_SkillChance ;
	public float m_SkillCoolMin ;        // min
	public float m_SkillCoolMax ;           // max

}
    
public class NPointHeroEnhanceData 
{
	public Int32 m_Grade ;
	public Int32 m_Enhance;
	public Int32 m_Point;
}

public class NTutoData
{
	public class NTutoStep
	{
		// 표시할 UI.
		public string m_GuiPath;
	};

	public Int32 m_TutoIndex ;							// 튜토리얼 인덱스
	public string m_TutoNameNs;							// 튜토 이름
	public NRewardData m_TutoReward ;				// 튜토 보상

	public List<NTutoStep> m_TutoStepList = new List <NTutoStep>() ; // 튜토의 스텝 리스트

	public string GetTutoNameNS()
	{
		if( string.IsNullOrEmpty(m_TutoNameNs) )
		{
			return string.Empty;
		}

		return NUtil.Localize( m_TutoNameNs.ToString() );
	}
}

[Serializable]
public class NPostSenderData
{
	public Int32 m_SenderIndex;
	public string m_SenderNs;
	public string m_SenderSpriteName;

	/// <summary>
	/// Unlike the tower and tutorial getters, this one passes the key to Localize without an empty
	/// check.
	/// </summary>
	public string GetSenderNs()
	{	
		return NUtil.Localize(m_SenderNs);
	}
}
