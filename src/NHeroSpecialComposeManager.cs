using UnityEngine;

/// <summary>
/// Scene manager for special compose: loads the model of the chosen hero for the screen, and when
/// the server has answered CardSpecialRebirth moves on to the compose direction scene.
/// </summary>
public class NHeroSpecialComposeManager : NManagerBase
{
	public static NHeroSpecialComposeManager sm_Instance = null;

	/// <summary> What a material slot of the screen asks for. </summary>
	public enum COMPOSE_MAT_TYPE
	{
		CMT_NONE,
		CMT_CARD,
		CMT_ITEM,
		CMT_WEALTH,
	}

	public NPlayer m_SelectCharacter;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_SpecialCompose;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	// The chosen hero's model is loaded: the screen can show it.
	public override void OnEndInstanceAssetLoad()
	{
		if (NSceneHeroSpecialComposeGui.sm_Instance != null)
			NSceneHeroSpecialComposeGui.sm_Instance.SetSelectCard(NSceneHeroSpecialComposeGui.sm_Instance.SelectCardData);
	}

	public void StartDirection()
	{
		if (NCardTroopInven.sm_Instance != null)
			NCardTroopInven.sm_Instance.m_CardComposeDiretionType = 2;
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ComposeDirection;
		LoadToSceneStage();
	}

	public void ChangeToPreSceneStage()
	{
		if (IsScreenFadePresent())
			return;

		NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		LoadToSceneStage();
	}
}
