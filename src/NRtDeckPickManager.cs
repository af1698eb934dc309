/*
 * Turns a tap on a hero in the deck scene into opening that hero's detail view. A touch that
 * starts on an NPlayer sets the click step to 1. Any movement while over a collider turns it into
 * a drag (2). A release with the step still at 1 stores the hero's card guid on NSession and
 * switches NHeroManager to detail.
 */
using UnityEngine;

public class NRtDeckPickManager : NPickManagerBase 
{
    private NPlayer m_PickPlayer;
	/// <summary>
	/// Keeps its last value between touches; only ProcInputDown sets it back to 1.
	/// </summary>
	private int m_ClickStep = 0;   //! 1.클릭시 2. 드래그시
	
	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}
	
	/// <summary>
	///	터치 시작
	/// </summary>
	protected override void ProcInputDown(NTouchInfo tcInfo, Vector3 newPos)	
	{
        if (tcInfo.m_Hit.collider == null)
            return;

        m_PickPlayer = tcInfo.m_Hit.collider.GetComponent<NPlayer>();
	    if (m_PickPlayer == null) 
            return;

        m_ClickStep = 1;
	}

    /// <summary>
    /// 터치 끝
    /// </summary>
    protected override void ProcInputUp(NTouchInfo tcInfo, Vector3 newPos)
    {
        if (m_ClickStep == 1 && m_PickPlayer != null)
        {
            NSession.sm_Session.SelectCardGuid = m_PickPlayer.CardInst.m_CardGuid;

            if (NHeroManager.sm_Instance != null)
                NHeroManager.sm_Instance.ChangeToDetail();
        }
    }

	/// <summary>
	/// 터치중
	/// </summary>
	protected override void ProcInputMove(NTouchInfo tcInfo, Vector3 newPos, Vector3 delta)
	{
        if (tcInfo.m_Hit.collider == null)
            return;

        if ((delta).magnitude > 0f)
        {
            m_ClickStep = 2;
		}		
	}
}
