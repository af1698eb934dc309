/*
 * Turns a tap on a player in the challenge scene into opening that card's detail view. A press on
 * an NPlayer collider sets m_ClickStep to 1, and any nonzero drag over a collider sets it to 2.
 * Release acts only while the step is still 1: it stores the deck-edit action and the card guid in
 * the session, then asks NHeroManager to switch to detail.
 */
using UnityEngine;

public class NChallengePickManager : NPickManagerBase
{
    NPlayer m_PickPlayer = null;

    int m_ClickStep = 0;

    /// 초기화
    protected override void Start()
    {
        base.Start();
    }

    /// 화면 갱신
    protected override void Update()
    {
        base.Update();
    }

    /// 터치 InputDown 프로세싱
    /// <param name="tcInfo">터치 정보</param>
    /// <param name="newScreenPos">새로운 위치</param>
    protected override void ProcInputDown( NPickManagerBase.NTouchInfo tcInfo, Vector3 newScreenPos )
    {
        if( tcInfo.m_Hit.collider == null )
            return;

        m_PickPlayer = tcInfo.m_Hit.collider.GetComponent<NPlayer>();

        if( m_PickPlayer == null )
            return;

        m_ClickStep = 1;
    }

    protected override void ProcInputUp( NPickManagerBase.NTouchInfo tcInfo, Vector3 newScreenPos )
    {
        if( m_ClickStep == 1 && m_PickPlayer != null )
        {
            NSession.sm_Session.SessionAction = NSessionAction.SessionAction_ChallengeDeckEdit;
            NSession.sm_Session.SelectCardGuid = m_PickPlayer.CardInst.m_CardGuid;

            if( NHeroManager.sm_Instance != null )
                NHeroManager.sm_Instance.ChangeToDetail();
        }
    }


	protected override void ProcInputMove( NPickManagerBase.NTouchInfo tcInfo, Vector3 newScreenPos, Vector3 delta )
	{
		if( tcInfo.m_Hit.collider == null )
			return;

		if( delta.magnitude > 0.0f )
			m_ClickStep = 2;
	}
}
