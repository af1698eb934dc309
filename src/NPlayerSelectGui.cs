/*
 * Handles a click on a player in the hero scene. In detail mode it plays the player's intro social
 * animation; otherwise it records the player's card as the selected card and asks the hero manager
 * to switch to the detail view.
 */
using UnityEngine;

public class NPlayerSelectGui : NGuiAttachment
{
	protected override void Start()
	{
		base.Start();
	}

	public void OnClick_SelectPlayer()
	{
		NPlayerTouch playerTouch = m_AttachObj.GetComponent<NPlayerTouch>();

		if (playerTouch != null && NSceneHeroRootGui.sm_Instance != null)
		{
			if (NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)	// 상세정보 모드 일때는 스파인만큼만 처리.
			{
				if (NConstants.sm_Instance != null)
					playerTouch.m_Player.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
			}
			else if (NSceneHeroRootGui.sm_Instance.HeroDetailMode != NSceneHeroRootGui.NHeroDetailMode.Detail)
			{
				// Adds one to the touch component's lock counter before the card is selected.
				playerTouch.m_LockSimpleTouchCount++;

				NSession.sm_Session.SelectCardGuid = playerTouch.m_Player.CardInst.m_CardGuid;

				// go to detail status.
				if (NHeroManager.sm_Instance != null)
				{
					NHeroManager.sm_Instance.ChangeToDetail();
				}
			}
		}
	}
}
