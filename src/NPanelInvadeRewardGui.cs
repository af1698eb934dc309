/*
 * Fills the invasion result screen. Set_Result plays the win or lose music according to the stage
 * result, then fills the timer, the invasion counters and the reward gold. It then starts the
 * reward-list and next-step coroutines.
 */
using UnityEngine;

// 침공 보상 GUI
public class NPanelInvadeRewardGui : NPanelRewardGui
{
	public NUINumberCounter m_InvadeProgress;			// 침공 단계
	public NUINumberCounter m_InvadeGoldOre;			// 금 광석
	public NUINumberCounter m_InvadeFlag;
	public UILabel m_TxInvadeDesc;						// 침공 설명

	// Sound
	public AudioClip m_WinSound;
	public AudioClip m_LoseSound;
	
	protected override void Set_Result()
	{
		if(NStageInstance.sm_Instance.ResultGameData.Success == true)
		{
			if(NAudioManager.sm_Instance != null && m_WinSound != null)
			{
				NAudioManager.sm_Instance.PlayMusic(m_WinSound);
			}
		}
		else 
		{
			if(NAudioManager.sm_Instance != null && m_LoseSound != null)
			{
				NAudioManager.sm_Instance.PlayMusic(m_LoseSound);
			}
		}
		
		Set_GameTimerGui();
		Set_InvadePointGui();
		Set_RewardGoldGui();
		
		// Both coroutines start only after the fields above have been set.
		StartCoroutine(Set_RewardListGui());
		StartCoroutine(Set_Next());
	}
	
	protected virtual void Set_InvadePointGui()
	{
		if(m_InvadeProgress != null)
		{
			m_InvadeProgress.m_Number = NStageInstance.sm_Instance.ResultGameData.InvadeClearStep;
		}
		
		if(m_InvadeGoldOre != null)
		{
			m_InvadeGoldOre.m_Number = NStageInstance.sm_Instance.ResultGameData.InvadeLastPoint;
		}
		
		if(m_TxInvadeDesc != null) m_TxInvadeDesc.text = string.Empty;
		// When the stage gave no ore and the stored ore has already reached the storage limit, the
		// description explains why. Otherwise it stays blank.
		if(NStageInstance.sm_Instance.ResultGameData.InvadeLastPoint == 0 && NInvadeInven.sm_Instance.m_Gold_Ore >= NInvadeInven.sm_Instance.GetGoldOreStorageMax())
		{
			if(m_TxInvadeDesc != null) m_TxInvadeDesc.text = NUtil.Localize("Label_Invade_Already_GoldOre_Max");
		}
	}
}
