/*
 * Runs the item screen as a scene stage and routes navigation from it to other stages. Awake
 * publishes the instance for other item GUIs. Start records the item stage as current and pushes
 * it onto the session's stage stack. Each ChangeTo method sets the session's target stage and then
 * calls the inherited LoadToSceneStage. ChangeToLobby instead returns to the stage that was
 * pushed. OnDestroy clears the inventory's new-item markers before releasing the instance.
 */
using UnityEngine;
using Mathf = UnityEngine.Mathf;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;
using Color = UnityEngine.Color;

public class NItemManager : NManagerBase
{
	static public NItemManager sm_Instance = null;

	protected override void Awake()
	{
		base.Awake();

		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		// Session
		if (NSession.sm_Session)
		{
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Item;
			// The stage pushed here is what ChangeToLobby pops later, so it must be pushed on
			// entry for leaving to return correctly.
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
	}

	protected override void OnDestroy()
	{
		if (NItemInven.sm_Instance != null)
		{
			// Leaving the item screen resets the new-item markers, so items are no longer flagged
			// as new on the next visit.
			NItemInven.sm_Instance.ClearNewItem();
		}

		base.OnDestroy();

		// The instance is cleared after base cleanup, so callers such as
		// NItemSellInfoGui.OnClick_SelectGrade find null once the screen is gone.
		sm_Instance = null;
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
	}

	public void ChangeToItemCombine()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemCombine;
		LoadToSceneStage();
	}

	public void ChangeToLobby()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;

		// 겜 진입시 Push한 Stage로 되돌아 가기
		if (NSession.sm_Session)
		{
			// The popped stage replaces the lobby target, so leaving goes back to the stage that
			// was current when Start pushed it.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		}

		LoadToSceneStage();
	}

	public void ChangeToDetail()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Hero;
		LoadToSceneStage();
	}

	public void ChangeToItemEnhance()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemEnhance;
		LoadToSceneStage();
	}

	public void ChangeToRune()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Rune;
		LoadToSceneStage();
	}

	public void ChangeToDevilCrystalEnhance()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_DevilCrystalEnhance;
		LoadToSceneStage();
	}

	public void ChangeToDevilCrystal()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_DevilCrystal;
		LoadToSceneStage();
	}
}
