using System;
using System.Collections.Generic ;

/// <summary>
/// A cut scene, made of steps. Each step can show several texts and start several sync animations.
/// </summary>
public class NCutSceneData 
{
	public class NCutText
	{
		public string m_Text;		// 컷씬
		public float m_StartTime;	// 시작후 몇 초가 지나면 텍스트를 출력할 것인가?
		public float m_Duration;	// 텍스트 출력 길이, 0이면 계속 출력.
		public Int32 m_VoicePath;	// 해당 텍스트에서 사용할 음성, 0 : 없음.
		public Int32 m_CutGuiStep;	// 출력 GUI 셋팅 옵션.
		public string m_CardNameNs;	// 카드 이름 NsID
		public string GetCutTextNS()
		{
			return NUtil.Localize(m_Text);
		}
		public string GetCardNameNS()
		{
			return NUtil.Localize(m_CardNameNs);
		}
		/// <summary>
		/// Returns an empty string when no data manager instance exists.
		/// </summary>
		public string GetVoicePath()
		{
			if (NDataManager.sm_Instance)
			{
				return NDataManager.sm_Instance.FindStringDataMap(m_VoicePath);
			}            
            return string.Empty;
		}
	} ;

	public class NCutSync
	{
		public string m_ObjName ;	// 싱크 오브젝트 이름.
		public int m_CardGroup;		// 동료 ID. -1 : 플레이 유저 카드
		public string m_SyncPath ;		// 싱크 파일 패스.
		public float m_StartTime ;	// 컷씬 시작 후 몇 초 뒤에 사용할 것인가.
		public int m_Mecanim ;		// 요걸 통해서 애니메이션을 번경한다.
		public int m_MecanimPath;	// Mecanim Path Index
	} ;

	public class NCutStep
	{
		public float m_Duration;		// 단계 유지 약 몇 초 유지할 것인가? 0이면 대사가 닫힐 때 까지 유지.
		public int m_BgmPathId;			// Bgm 파일의 경로 없으면 -1
		public int m_AmbiencePathId ;	// Bgm 이펙트 파일의 경로, 없으면 -1
		public int m_GotoStepId ;		// m_Duration 초가 지나면 해당 ID로 이동한다. -1이면 이동할 곳이 없다.
		public int m_CutGuiPath;		// 해당 컷의 GUI설정 -1이면 없다.
		public bool m_WaitStep;			//해당 하는 스텝으로 오지 않는다.

		public List<NCutText> m_CutTextList = new List<NCutText>();	//1스텝일 때 여러 텍스트를 출력해야 할 경우를 대비해 리스트화.
		public List<NCutSync> m_CutSyncList = new List<NCutSync>();	//1스텝일 때 아주 여러 개의 독립 동기화가 필요할 경우를 대비해 리스트화.
	} ;

	public int m_Index;			// 고유데이타 인덱스

	public string m_Subject;	// 컷씬 이름.
	public string m_BaseSyncPath ;	// 캐릭터 싱크 기본 경로.

	public int m_ScenePathId;	// 출력할 신 이름.
    public bool m_HideDeck;     // 출력시 덱썸네일 숨길지 여부
	public bool m_GoGame;		// 이 컷 씬이 끝나면 인 게임으로 진입하는가?
	public bool m_RecoverBgm;	// 이 컷 씬이 끝나면 이 컷씬을 사용하기 이전 시점의 사운드 정보로 복귀하는가?

	public int[] m_CardGroupList;

	public List <NCutStep> m_CutStepList = new List <NCutStep>();


	/// <summary>
	/// Resolves the scene path through the string table. This needs NDataManager.sm_Instance to be
	/// set.
	/// </summary>
	public string GetScenePath()
	{
		return NDataManager.sm_Instance.FindStringDataMap(m_ScenePathId);
	}

	public void Clear()
	{	
	}
} ;
