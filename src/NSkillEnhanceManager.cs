/*
 * Sets up the skill-enhance scene. It records the stage in the session, finds the selected card
 * and its skill index, and works out which stone item goes with the card's attribute. A coroutine
 * then hands the card to NSceneSkillEnhanceRootGui one frame-end later. The manager also owns the
 * stone type and data that the GUI classes read, and it handles leaving the scene.
 */
using System.Collections;
using UnityEngine;

public class NSkillEnhanceManager : NManagerBase
{
	public static NSkillEnhanceManager sm_Instance = null;

	public NPlayer m_Player;

	/// <summary>
	/// Derived from the card's attribute in Start; it stays None when no card is found, and the
	/// stone count then comes from the None type.
	/// </summary>
	public NItemType m_SkillStoneType;

	public NItemData m_SkillStoneData;

	/// <summary>
	/// Asks the inventory again on each read instead of keeping a cached value.
	/// </summary>
	public int SkillStoneCount
	{
		get
		{
			return this.UpdateSkillStoneCount();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		NSkillEnhanceManager.sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
		if (NSession.sm_Session)
		{
			// Moves the current stage into ToSceneStage before switching, then pushes the enhance
			// stage so that ChangeToPreSceneStage can pop it.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_SkillEnhance;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
		NCardInstance cardInst = null;
		int skillIdx = 0;
		if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null && NSession.sm_Session != null)
		{
			cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
			skillIdx = NSession.sm_Session.m_SelectSkillIndex;
		}
		this.m_SkillStoneType = NItemType.None;
		// Without a card, m_SkillStoneData keeps whatever it already held and the GUI is never
		// initialised.
		if (cardInst != null)
		{
			this.m_SkillStoneType = NDataManager.sm_Instance.GetAttributeToItemType(cardInst.CardData.m_Attribute);
			this.m_SkillStoneData = NDataManager.sm_Instance.FindItemDataByType(this.m_SkillStoneType);
			base.StartCoroutine(this.UpdateScene(cardInst, skillIdx));
		}
		if (NUserInstance.sm_Instance != null)
		{
			NUserInstance.sm_Instance.ProcessTutorial();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NSkillEnhanceManager.sm_Instance = null;
	}

	public void ChangeToPreSceneStage()
	{
		// Ignored while a screen fade is running, so repeated taps can't start two scene loads.
		if (this.IsScreenFadePresent())
		{
			return;
		}
		if (NSession.sm_Session != null)
		{
			// Returns to the stage popped from the session stack and sets the session action to
			// HeroDetail.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
			NSession.sm_Session.SessionAction = NSessionAction.SessionAction_HeroDetail;
		}
		this.LoadToSceneStage();
	}

	public void ChangeToLobby()
	{
		if (this.IsScreenFadePresent())
		{
			return;
		}
		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;
		}
		this.LoadToSceneStage();
	}

	public IEnumerator UpdateScene(NCardInstance cardInst, int skillIdx)
	{
		if (cardInst == null)
		{
			Debug.Log("UpdateScene::cardInst is null");
		}
		else
		{
			// Waits until the end of the frame, so the root GUI is initialised after this frame's
			// Start calls.
			yield return new WaitForEndOfFrame();
			if (NSceneSkillEnhanceRootGui.sm_Instance)
			{
				NSceneSkillEnhanceRootGui.sm_Instance.InitSkillEnhance(cardInst, skillIdx);
			}
		}
		yield break;
	}

	public int UpdateSkillStoneCount()
	{
		int result = 0;
		if (NItemInven.sm_Instance)
		{
			result = NItemInven.sm_Instance.GetItemInstCountByType(this.m_SkillStoneType, 0);
		}
		return result;
	}
}
