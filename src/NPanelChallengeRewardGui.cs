/*
 * Shows the PvP result screen. Start hides the scene's game GUI group and starts a coroutine that
 * loads the user's master card model into m_ResultPlayer, then resets each model object to unit
 * scale and fixes its LODSwitchers at level 0. The two click handlers leave the screen through the
 * game manager, either to the pre-stage or to the lobby.
 */
using System.Collections;
using UnityEngine;

public class NPanelChallengeRewardGui : MonoBehaviour 
{
	public LayerMask		m_LayerMask;
	public float			m_ModelScale;

	public NPlayer			m_ResultPlayer;
	public NUINumberCounter m_TxPvpPoint;
	public GameObject		m_WinObj;
	public GameObject		m_LoseObj;

	// Use this for initialization
	void Start () 
	{
		if(NSceneGameRootGui.sm_Instance != null)
		{
			NSceneGameRootGui.sm_Instance.ShowGameGuiGroup(false);
		}

		StartCoroutine(UpdatePanelPvpRewardGui());
	}

	public void OnClick_ToPvp()
	{
		if(NGameManager.sm_GameManager != null)
		{
			NGameManager.sm_GameManager.ChangePreStage();
		}
	}
	
	public void OnClick_ToLobby()
	{
		if(NGameManager.sm_GameManager != null)
		{
			NGameManager.sm_GameManager.ChangeToLobby();
		}
	}

	public IEnumerator UpdatePanelPvpRewardGui()
	{
		if(NSession.sm_Session == null || NChallengeInven.sm_Instance == null)
			yield return null;

		if(m_ResultPlayer != null)
		{
			NCardData cardData = null;
			// The model is built only when a master card with card data exists; otherwise
			// m_ResultPlayer is left untouched.
			if(NUserInstance.sm_Instance.MasterCardInst != null)
			{
				cardData = NUserInstance.sm_Instance.MasterCardInst.m_CardData;
			}

			if(cardData != null)
			{
				GameObject			tmpMonsterModel = null;

				string strModelPath = NUserInstance.sm_Instance.MasterCardInst.m_CardData.GetModelPath ();
				if( AssetLoader.sm_Instance != null )
					yield return AssetLoader.sm_Instance.StartCoroutine( AssetLoader.sm_Instance.Load_Asset<GameObject> ( strModelPath, ( value ) => { tmpMonsterModel = value; }, false, true, GameLoad.CachingType.Mortality_LoadStep ) );
				m_ResultPlayer.BuildModel(tmpMonsterModel, 0, false);

				// The rim colour is set to all zeros, alpha included, right after the model is
				// built.
				Color clrRim = new Color(0.0f, 0.0f, 0.0f, 0.0f);
				m_ResultPlayer.SetRimColor(clrRim, false);

				foreach(GameObject obj in m_ResultPlayer.ModelObjList)
				{
					obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					LODSwitcher[] lodControllers = obj.GetComponentsInChildren<LODSwitcher>();
					if(lodControllers != null)
					{
						foreach(LODSwitcher lodController in lodControllers)
						{
							if(lodController != null)
							{
								lodController.SetLODLevel( 0 );
								lodController.enabled = false;
							}
						}
					}
				}
			}
		}
	}
}
