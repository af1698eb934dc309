/*
 * Runs the lottery (card-draw) scene. On start it records this scene's stage in the session, plays
 * the cutscene and begins revealing the first pending card or item that NShopInven holds. A card
 * first goes through instance asset loading; the OnEndInstanceAssetLoad callback then runs
 * SpawnCardCo, which loads the model, builds the player and passes the result to the single-draw
 * GUI. An item goes straight to SpawnItemCo. The hero and item card arrays are bound by index to
 * the pending lists, Update fits the main camera to them once the cutscene stops, and the touch
 * callbacks move the ten-draw GUI to End_Open once every card in the touched array is open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 618

public class NLotteryManager : NManagerBase
{
    // 전역 싱글톤 인스턴스.
    public static NLotteryManager sm_Instance = null;

    // 플레이어 클래스.
    public NPlayer m_Player;

    /// <summary>
    /// Delays in seconds before the card or item is shown; zero or a negative value skips the wait
    /// entirely.
    /// </summary>
    public float m_CardAppearTime;       // 카드 출현 시간.
    public float m_ItemAppearTime;       // 아이템 출현 시간.

    public GameObject m_CardOpenEffPrefab;             // 카드 오픈 이펙트 프리팹.
    public Vector3 m_CardOpenEffOffset;                // 카드 오픈 이팩트 오프셋.
    public Vector3 m_CardOpenEffScale;                 // 카드 오픈 이팩트 스케일.

    // 실버카드일 경우 바꿀 머티리얼
    public Material m_MatSilverCard;

    public AudioClip m_CardOpenSound;

    // For ItemInfo.
    public NUpdateItemInfo m_UpdateItemInfo;

    /// <summary>
    /// Slot i is bound to pending card i by UpdateLotteryCard; pending entries past the array
    /// length get no slot, and null slots are skipped everywhere.
    /// </summary>
    public NLotteryCardHero[] m_LotteryCardHeroList;
    public NLotteryCardItem[] m_LotteryCardItemList;

    public CinemaDirector.Cutscene m_CutScene;

    // 메인 카메라. 
    public NMainCamera m_MainCamera;
    /// <summary>
    /// Stays true after the first camera fit, so Update fits the camera only once per scene.
    /// </summary>
    protected bool m_InitCamera;

    public override bool IsChatNoticeView { get { return false; } }

    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        // With no session, the stage bookkeeping is skipped and only the cutscene and reveal run.
        if (null != NSession.sm_Session)
        {
            NSceneStage sceneStage = NSceneStage.SceneStage_Lottery;
            // ToSceneStage still holds the requested destination here, so it decides whether this
            // scene is recorded as the ten-draw stage or as the plain lottery stage.
            if (NSceneStage.SceneStage_LotteryCard_10 == NSession.sm_Session.ToSceneStage)
            {
                // 10연차!
                sceneStage = NSceneStage.SceneStage_LotteryCard_10;
            }
            // Order matters: ToSceneStage is overwritten with the stage we came from before
            // CurrentStage changes, and the new current stage is pushed so that
            // ChangeToPreSceneStage has an entry to pop.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = sceneStage;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }

        if (null != m_CutScene)
            m_CutScene.Play();
        StartLottert();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    protected override void Update()
    {
        base.Update();

        // Runs on the first frame where a cutscene exists and has stopped playing; if m_CutScene
        // is null, the camera is never fitted.
        if (false == m_InitCamera && null != m_CutScene && m_CutScene.IsPlaying == false)
        {
            m_InitCamera = true;

            List<GameObject> tempObj = new List<GameObject>();
            List<Vector3> tempPos = new List<Vector3>();

            if(null != m_LotteryCardHeroList)
            {
                for(int i=0; i<m_LotteryCardHeroList.Length; i++)
                {
                    if(null != m_LotteryCardHeroList[i])
                    {
                        tempObj.Add(m_LotteryCardHeroList[i].gameObject);
                        tempPos.Add(m_LotteryCardHeroList[i].transform.position);
                    }
                }
            }
            if(null != m_LotteryCardItemList)
            {
                for (int i = 0; i < m_LotteryCardItemList.Length; i++)
                {
                    if (null != m_LotteryCardItemList[i])
                    {
                        tempObj.Add(m_LotteryCardItemList[i].gameObject);
                        tempPos.Add(m_LotteryCardItemList[i].transform.position);
                    }
                }
            }

            // Average position of all bound cards, for example cards at (0,0,0) and (2,0,4) give
            // (1,0,2); with no cards it stays at zero.
            Vector3 avgPos = Vector3.zero;
            if (0 < tempPos.Count)
            {
                for (int i = 0; i < tempPos.Count; i++)
                {
                    avgPos += tempPos[i];
                }
                avgPos /= tempPos.Count;
            }

            if (null != m_MainCamera)
            {
                // Passes the current offset from the card centre to the camera, along with the
                // centre itself, so the fit is based on the existing view direction.
                m_MainCamera.SetCameraFit(tempObj, 0f, m_MainCamera.transform.position - avgPos, avgPos);
            }
        }
    }


    public void ChangeToPreSceneStage()
    {
        // Ignored while a screen fade is running, so a second click during the fade cannot pop
        // another stage.
        if (true == IsScreenFadePresent())
            return;
        NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        LoadToSceneStage();
    }

    // 로터리 시작.
    public void StartLottert()
    {
        // Only the first pending entry is revealed, and cards win over items: if both lists have
        // entries, only the card is spawned. All entries are still bound to slots below.
        if (NShopInven.sm_Instance.m_TryShopCards.Count > 0 &&
            NShopInven.sm_Instance.m_TryShopCards[0] != null)
        {
            NCardInstance cardInst = NShopInven.sm_Instance.m_TryShopCards[0];
            if (cardInst != null)
            {
                // Asynchronous: SpawnCardCo is started from the OnEndInstanceAssetLoad override
                // once this load ends, not here.
                StartInstanceAssetModelLoading(cardInst.CardData);
            }
        }
        else if (NShopInven.sm_Instance.m_TryShopItems.Count > 0 &&
            NShopInven.sm_Instance.m_TryShopItems[0] != null)
        {
            StartCoroutine(SpawnItemCo(NShopInven.sm_Instance.m_TryShopProductInst, NShopInven.sm_Instance.m_TryShopItems[0]));
        }

        UpdateLotteryCard();
        UpdateLotteryItem();
    }

    public override void OnEndInstanceAssetLoad()
    {
        // Requires the pending card list to still hold index 0, since it is read again here
        // without a check.
        StartCoroutine( SpawnCardCo(NShopInven.sm_Instance.m_TryShopProductInst, NShopInven.sm_Instance.m_TryShopCards[0]) );
    }

    void SetClearColor(Color clearColor)
    {
        Camera cam = Camera.main;
        if (null != cam)
        {
            cam.backgroundColor = clearColor;
        }
    }

    public IEnumerator SpawnCardCo(NProductInstance proInst, NCardInstance cardInst)
    {
        GameObject model = null;
        if(null != AssetLoader.sm_Instance && null != cardInst && null != cardInst.CardData)
        {
            string modelPath = cardInst.CardData.GetModelPath();
            // Waits for the model load; model stays null if the loader, card or card data is
            // missing, and BuildPlayer then receives null.
            yield return AssetLoader.sm_Instance.StartCoroutine( AssetLoader.sm_Instance.Load_Asset<GameObject>(modelPath,(GameObject value) =>
                {
                    model = value;
                }, false, true, GameLoad.CachingType.Mortality_LoadStep) );
        }
        
        if(m_CardAppearTime > 0f)
            yield return new WaitForSeconds(m_CardAppearTime);

        if (null != m_Player)
        {
            m_Player.BuildPlayer(cardInst, false, model, false);
            if (null != m_Player.m_Ai)
            {
                m_Player.m_Ai.AniState_Stand(1);
                m_Player.m_Ai.PlayAniState("idlestand", 0, 0.0f);

                m_Player.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
            }

            m_Player.SetFadeModel(false, 0.5f, false);
        }

        // The single-draw GUI is updated only after the player is built, so it can read the
        // finished player.
        if (null != NSceneLotteryRootGui.sm_Instance)
        {
            NSceneLotteryRootGui.sm_Instance.UpdateLotteryRootGuiForCard(proInst, cardInst, m_Player);
        }

        yield return null;
    }

    public IEnumerator SpawnItemCo(NProductInstance proInst, NItemInstance itemInst)
    {
        if(m_ItemAppearTime > 0f)
            yield return new WaitForSeconds(m_ItemAppearTime);

        if(null != NSceneLotteryRootGui.sm_Instance)
        {
            NSceneLotteryRootGui.sm_Instance.UpdateLotteryRootGuiForItem(proInst, itemInst);
        }

        yield return null;
    }
    
    /// <summary>
    /// Binds pending card i to hero slot i. Cards with grade below 4 get the silver back material,
    /// while grade 4 and above keep the prefab's material.
    /// </summary>
    private void UpdateLotteryCard()
    {
        if (null == m_LotteryCardHeroList || 0 == m_LotteryCardHeroList.Length)
            return;
        if (null == NShopInven.sm_Instance || null == NShopInven.sm_Instance.m_TryShopCards)
            return;

        for (int i = 0; i < NShopInven.sm_Instance.m_TryShopCards.Count; ++i)
        {
            NCardInstance cardInst = NShopInven.sm_Instance.m_TryShopCards[i];
            if (null == cardInst)
                continue;

            if (i < m_LotteryCardHeroList.Length)
            {
                if (null != m_LotteryCardHeroList[i])
                {
                    m_LotteryCardHeroList[i].Card_Inst = cardInst;
                    
                    // 물음표 카드 뒷면 바꾸기.
                    if(null != m_LotteryCardHeroList[i].m_CardRenderer) // lotterycard_quest
                    {
                        // Only the material step is skipped; the card was already bound to the
                        // slot above.
                        if (null == m_MatSilverCard)
                            continue;
                        if (cardInst.GetCardGrade() < 4)
                        {
                            m_LotteryCardHeroList[i].m_CardRenderer.sharedMaterial = m_MatSilverCard;
                        }
                    }
                }
            }
        }
    }

    private void UpdateLotteryItem()
    {
        if (null == m_LotteryCardItemList || 0 == m_LotteryCardItemList.Length)
            return;
        if (null == NShopInven.sm_Instance || null == NShopInven.sm_Instance.m_TryShopCards)
            return;

        for (int i = 0; i < NShopInven.sm_Instance.m_TryShopItems.Count; ++i)
        {
            NItemInstance itemInst = NShopInven.sm_Instance.m_TryShopItems[i];
            if (null == itemInst)
                continue;

            if (i < m_LotteryCardItemList.Length)
            {
                if (null != m_LotteryCardItemList[i])
                {
                    m_LotteryCardItemList[i].Item_Inst = itemInst;

                    // 물음표 카드 뒷면 바꾸기.
                    if (null != m_LotteryCardItemList[i].m_CardRenderer) // lotterycard_quest
                    {
                        if (null == m_MatSilverCard)
                            continue;
                        // Same grade rule as cards: items below grade 4 show the silver back.
                        if (itemInst.GetItemGrade() < 4)
                        {
                            m_LotteryCardItemList[i].m_CardRenderer.sharedMaterial = m_MatSilverCard;
                        }
                    }
                }
            }
        }
    }

    // 로터리 카드 터치콜백.
    public void OnNotify_LotteryCardTouch(NLotteryCardHero cardHero)
    {
        // The effect plays on every touch, before the completion check; only the hero array is
        // checked, not the item array.
        SpawnCardOpenEff(cardHero.gameObject, m_CardOpenEffPrefab);

        bool openEnd = true;
        if (null != m_LotteryCardHeroList)
        {
            foreach(NLotteryCardHero heroes in m_LotteryCardHeroList)
            {
                if (null != heroes)
                {
                    // A single unopened non-null card ends the scan; null slots count as open.
                    if (false == heroes.OpenClicked)
                    {
                        openEnd = false;
                        break;
                    }
                }
            }
        }

        if (false == openEnd)
        {
            // 아직 안끝남. 닫는 버튼 설정 안해줌.
            return;
        }

        if (true == openEnd)
        {
            // End_Open makes the ten-draw GUI hide open-all and fade in the close and retry
            // buttons.
            if (null != NSceneLottery10RootGui.sm_Instance)
                NSceneLottery10RootGui.sm_Instance.UpdateState(NSceneLottery10RootGui.Lottery10State.End_Open);
        }
    }

    // 로터리 아이템 터치콜백.
    public void OnNotify_LotteryItemTouch(NLotteryCardItem cardItem)
    {
        // Mirror of the hero callback, checking only the item array.
        SpawnCardOpenEff(cardItem.gameObject, m_CardOpenEffPrefab);

        bool openEnd = true;
        if (null != m_LotteryCardItemList)
        {
            foreach (NLotteryCardItem heroes in m_LotteryCardItemList)
            {
                if (null != heroes)
                {
                    if (false == heroes.OpenClicked)
                    {
                        openEnd = false;
                        break;
                    }
                }
            }
        }

        if (false == openEnd)
        {
            // 아직 안끝남. 닫는 버튼 설정 안해줌.
            return;
        }

        if (true == openEnd)
        {
            if (null != NSceneLottery10RootGui.sm_Instance)
                NSceneLottery10RootGui.sm_Instance.UpdateState(NSceneLottery10RootGui.Lottery10State.End_Open);
        }
    }

    /// <summary>
    /// Does nothing if either argument is null. The spawned effect is placed at the card's position
    /// plus m_CardOpenEffOffset and given m_CardOpenEffScale; no reference to it is kept here.
    /// </summary>
    public void SpawnCardOpenEff(GameObject obj, GameObject cardOpenEffPrefab)
    {
        if (null == obj) return;
        if (null == cardOpenEffPrefab) return;

        GameObject effObj = GameObject.Instantiate(cardOpenEffPrefab);
        if(null != effObj)
        {
            effObj.transform.localScale = m_CardOpenEffScale;
            effObj.transform.position = obj.transform.position + m_CardOpenEffOffset;
        }
    }

    /// <summary>
    /// Opens every non-null card in both arrays and then plays the open sound once, not once per
    /// card.
    /// </summary>
    public void OpenAll()
    {
        if (null != m_LotteryCardHeroList)
        {
            foreach (NLotteryCardHero heroes in m_LotteryCardHeroList)
            {
                if (null != heroes)
                {
                    heroes.OpenLotteryCard();
                }
            }
        }

        if (null != m_LotteryCardItemList)
        {
            foreach (NLotteryCardItem items in m_LotteryCardItemList)
            {
                if (null != items)
                {
                    items.OpenLotteryCard();
                }
            }
        }
        PlayCardOpenSound();
    }

    public void PlayCardOpenSound()
    {
        if (null != m_CardOpenSound && null != NAudioManager.sm_Instance)
        {
            NAudioManager.sm_Instance.Play(m_CardOpenSound, null, name);
        }
    }

    /// <summary>
    /// Returns false while the card info panel or item info panel is active, or while the ten-draw
    /// GUI is at End_Open; otherwise returns true.
    /// </summary>
    public bool IsPresentCut()
    {
        if (null != NSceneLotteryRootGui.sm_Instance && null != NSceneLotteryRootGui.sm_Instance.m_CardInfo &&
            NSceneLotteryRootGui.sm_Instance.m_CardInfo.gameObject.activeSelf == true)
        {
            return false;
        }

        if (null != NSceneLotteryRootGui.sm_Instance && null != NSceneLotteryRootGui.sm_Instance.m_ItemInfo &&
            NSceneLotteryRootGui.sm_Instance.m_ItemInfo.gameObject.activeSelf == true)
        {
            return false;
        }

        // lotterycard_ 랜덤 10연차 결과화면
        if (null != NSceneLottery10RootGui.sm_Instance &&
            NSceneLottery10RootGui.Lottery10State.End_Open == NSceneLottery10RootGui.sm_Instance.Lottery_State)
        {
            return false;
        }

        return true;
    }
}
