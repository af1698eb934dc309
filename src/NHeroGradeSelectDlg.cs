using UnityEngine;

public class NHeroGradeSelectDlg : NGuiBase
{
	// 등급 고르기 토글 버튼
	public UIToggle[] m_checkBtns;

	// 강화한 히어로 고르기 토글 버튼
	public UIToggle m_checkReinforceHero = null;
	public UIToggle m_checkEnhanceAmpHero = null;

	// 체크 내용 적용 버튼
	public UILabel m_lbBtn;

	bool m_ReinforceHero = false;
	bool m_EnhanceAmpHero = false;

	// 비트 포지션으로 보지 말고 리스트로 보세용
	bool[] m_Grades = new bool[6] {false,false,false,false,false,false};

	protected override void Start ()
	{
		base.Start();

		if( m_lbBtn != null )
		{
			// 히어로 캐릭터 판매창에서는 "전체 판매"
			if( NHeroSellInfoGui.sm_Instance != null )
			{
				m_lbBtn.text = NUtil.Localize("Label_Item_AllSell");
			}
			else
			{
				m_lbBtn.text = string.Empty;
			}
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy();
	}

	public void Toggle_SelectGrade(int param)
	{
		m_Grades[param] = m_checkBtns[param].value;
	}

	public void Toggle_ReinforceHero()
	{
		m_ReinforceHero = m_checkReinforceHero.value;
	}

	public void Toggle_EnhanceAmpHero()
	{
		m_EnhanceAmpHero = m_checkEnhanceAmpHero.value;
	}

	// 히어로 캐릭터 판매 GUI에 보낸다.
	public void OnClick_SelectOK()
	{
		if( NHeroDeckInvenGui.sm_Instance != null )
		{			 
			// The array is passed by reference, so the receiver sees the same flags.
			NHeroDeckInvenGui.sm_Instance.HeroGradeSelect(m_Grades, m_ReinforceHero,m_EnhanceAmpHero);
		}		
		
		OnClick_Close();
	}

	public override void OnClick_Close ()
	{
		base.OnClick_Close ();
	}
}
