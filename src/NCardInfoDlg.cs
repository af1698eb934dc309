/*
 * Shows one card in a dialog: a card panel, a spawned scene effect, and a 3D model of the card's
 * character rendered through a viewport camera. Callers such as NChatGetInfoFormGui.OnClick_Info
 * start UpdateGuiCo on the instance held in sm_Instance. That coroutine fills the card panel and
 * swaps the effect, then waits on BuildPlayer before handing the built player to the skill and
 * ability panels. The viewport camera is hidden at the start of each update and turned back on
 * only once a model has loaded, so a failed load leaves it hidden.
 */
using UnityEngine;
using System.Collections;

public class NCardInfoDlg : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other dialogs can reuse an open instance instead
    /// of pushing a new one.
    /// </summary>
    public static NCardInfoDlg sm_Instance = null;

    public NPlayer m_RewardPlayer = null;
    public GameObject m_PlayerEffSpawn = null;
    public UIViewport m_ViewPortCam = null;
    public CinemaDirector.Cutscene m_CutscenePlayer = null;
    
    public NUpdateCardInstInfo m_RewardCardInfo = null;
    
    public NSkillInvenGui m_SkillInven = null;
    public NUpdateAbilityInfo m_Ability = null;

    public string m_CameraLayer = "GuiPlayer";

	[HideInInspector]
	public NCardData m_CardData = null;

    public int m_TestIndex = 1;

    /// <summary>
    /// Effect spawned by the last update; it is destroyed when a newer one replaces it, so only one
    /// stays under the spawn point.
    /// </summary>
    private GameObject m_PlayerEffect = null;

    private void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

		if( m_ViewPortCam != null )
			m_ViewPortCam.sourceCamera = NUtil.GetUICamera();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// Loads the card whose index is m_TestIndex and runs the full update; nothing happens if the
    /// data manager or the card is missing.
    /// </summary>
    public void OnClick_Temp()
    {
        NCardData cardData = null;

        if( NDataManager.sm_Instance != null )
            cardData = NDataManager.sm_Instance.FindCardData( m_TestIndex );

        if( cardData != null )
            StartCoroutine( UpdateGuiCo( cardData ) );
    }

    public IEnumerator UpdateGuiCo( NCardData card_data )
    {
        m_CardData = card_data;
        if( m_CardData == null )
			yield break;
        
        yield return new WaitForEndOfFrame();

        if( m_ViewPortCam != null )
            m_ViewPortCam.gameObject.SetActive( false );

        if( m_RewardCardInfo != null )
        {
            m_RewardCardInfo.Card_Data = m_CardData;
            m_RewardCardInfo.StartUpdateByCardInstCo();
        }

        if( m_PlayerEffSpawn != null )
        {
            GameObject playerEffectPrefab = null;
            if (AssetLoader.sm_Instance != null && !string.IsNullOrEmpty("bundle/shape/effect/sceneEff/NCardEffectPreFab.prefab"))
                yield return AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.Load_Asset<GameObject>("bundle/shape/effect/sceneEff/NCardEffectPreFab.prefab", delegate(GameObject value) { playerEffectPrefab = value; }, false, true, GameLoad.CachingType.Mortality_LoadStep));

            if (playerEffectPrefab != null)
            {
                GameObject playerEffect = GameObject.Instantiate(playerEffectPrefab);
                if (playerEffect != null)
                {
                    // The old effect is destroyed only after the new one is instantiated, so a
                    // failed load keeps the previous effect.
                    if (m_PlayerEffect != null)
                        GameObject.Destroy(m_PlayerEffect);
                    m_PlayerEffect = playerEffect;
                    playerEffect.transform.parent = m_PlayerEffSpawn.transform;
                    playerEffect.transform.localPosition = Vector3.zero;

                    NUtil.SetLayer(m_PlayerEffSpawn, LayerMask.NameToLayer(m_CameraLayer));
                }
            }
        }

        // The player must be built before the panels below read m_RewardPlayer and its m_Ability.
        yield return StartCoroutine( BuildPlayer() );

        if( m_SkillInven != null && m_RewardPlayer != null )
            m_SkillInven.Player = m_RewardPlayer;

        if( m_Ability != null && m_RewardPlayer != null )
            m_Ability.Ability = m_RewardPlayer.m_Ability;

    }

    protected virtual IEnumerator BuildPlayer()
    {
        if( m_CardData == null )
            yield break;

        GameObject model = null;

        if (AssetLoader.sm_Instance != null && m_CardData != null)
        {
            string modelPath = m_CardData.GetModelPath();

            yield return AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.Load_Asset<GameObject>(modelPath, delegate(GameObject value) { model = value; }, false, false, GameLoad.CachingType.Mortality_LoadStep));
        }
		
		// Without a model nothing is built, and the viewport camera stays off from UpdateGuiCo.
		if( model == null )
		{
			Debug.LogWarning( "BuildPlayer model null" );
			yield break;
		}
		
		if( model != null )
        {
            LODSwitcher lodSwitcher = model.GetComponentInChildren<LODSwitcher>();
		    if( lodSwitcher != null )
		        lodSwitcher.enabled = false;
        }

        if( m_ViewPortCam != null )
            m_ViewPortCam.gameObject.SetActive( true );

        NCardInstance newInst = new NCardInstance( m_CardData );
        if( newInst != null && m_RewardPlayer != null )
        {
            // The shown instance is always level 30, and HP and mana are then set to their totals
            // for that level right after the build.
            newInst.Level = 30;
            m_RewardPlayer.BuildPlayer( newInst, false, model, false );

			m_RewardPlayer.m_Ability.Hp = m_RewardPlayer.m_Ability.GetTotalLifeMax();
			m_RewardPlayer.m_Ability.Mana = m_RewardPlayer.m_Ability.GetTotalManaMax();
			
			m_RewardPlayer.SetRimColor( Color.black, false );

			if( m_RewardPlayer.m_Ai != null )
			{
				m_RewardPlayer.m_Ai.AniState_Stand( 1 );
				m_RewardPlayer.m_Ai.AniState_Social( NConstants.sm_Instance.Social_Intro );
			}
        }

        if( m_CutscenePlayer != null )
        {
            m_CutscenePlayer.Stop();
            m_CutscenePlayer.Play();
        }

        yield return null;
    }
}
