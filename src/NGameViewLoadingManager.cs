/*
 * Loading manager for the game view. It registers itself as the static instance, marks the session
 * as in the game-view loading stage, and queues the bundles and pooled prefabs that the selected
 * deck needs. RegistLoad resets the AssetLoader lists, registers the deck and starts downloading.
 * When bundles arrive, OnNotify_OnDownLoadBundle points the session at the game stage and starts
 * the AssetLoader preload for it.
 */
using UnityEngine;

public class NGameViewLoadingManager : NLoadingManager
{
	public static NGameViewLoadingManager sm_Instance = null;

	public NGameViewLoadingManager()
	{}

	protected override void Awake ()
	{
		base.Awake ();
		NGameViewLoadingManager.sm_Instance = this;
	}

	protected override void Start ()
	{
		base.Start ();

		if ((bool)NSession.sm_Session)
		{
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_GameViewLoading;
		}
	}

	protected override void OnDestroy ()
	{
		NGameViewLoadingManager.sm_Instance = null;
		base.OnDestroy ();
	}

	/// <summary>
	/// curStage is ignored. The stage that is active on entry becomes ToSceneStage, and the session
	/// is then set to this loading stage.
	/// </summary>
	protected override void SetCurrentStage (NSceneStage curStage)
	{
		if ((bool)NSession.sm_Session) 	{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_GameViewLoading;
		}
	}

	protected override void RegistLoad ()
	{
		AssetLoader.CurrentStep = GameLoad.LoadAndDownloadStep.RegistLoad;
		
		if(null != AssetLoader.sm_Instance)
		{
			AssetLoader.sm_Instance.Create_WWW_DownLoadList();
			
			// Cleared before the deck is registered, so pools and preloads from an earlier load
			// are not carried over.
			AssetLoader.sm_Instance.PoolingList.Clear();
			AssetLoader.sm_Instance.PreloadObject.Clear();
		}
		
		NStageData stageData = null;
		if (null != NStageInstance.sm_Instance && null != NStageInstance.sm_Instance.TryGameData)
		{
			stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		}
		
		MyDeckRegist (stageData);
		
		StartDownloadAndLoad ();
	}

	public override void OnNotify_OnDownLoadBundle ()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Game;
		NSession.sm_Session.ToSubSceneStage = NSceneStage.SceneStage_Game;
		
		AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.OnPre_Load(NSession.sm_Session.ToSceneStage));
	}

	protected override void MyDeckRegist (NStageData stageData)
	{
		TroopType troopType = TroopType.Troop_Base;
		if(null != NSession.sm_Session)
		{	
			troopType = NSession.sm_Session.GetPreStageTroopType(0);	
		}
		
		NCardInstance[] cardInstanceRegistArray = null;
		if( null != NSession.sm_Session && null != NSession.sm_Session.m_SelectCardInstList)
		{
			cardInstanceRegistArray = NSession.sm_Session.m_SelectCardInstList.ToArray();
		}
		
		
		if(null != cardInstanceRegistArray)
		{
			foreach(NCardInstance cardInstance in cardInstanceRegistArray)
			{
				if(null == cardInstance)
				{
					continue;
				}
				
				if(null == cardInstance.CardData)
				{
					continue;	
				}
				
				string bundleName = cardInstance.CardData.GetModelName(true);
				// Each model bundle is queued only once, even when several cards share it.
				if(false == string.IsNullOrEmpty(bundleName) && false == this.m_LoadBundleTag.Contains(bundleName))
				{
					this.m_LoadBundleTag.Add(bundleName);
				}
				
				this.RegistCardSkill(cardInstance.CardData);
				this.RegistCardEquip(cardInstance);
				
				string prefabPath = cardInstance.CardData.GetModelPath(true);
				this.AddPooling(prefabPath);
			}
		}
	}
}
