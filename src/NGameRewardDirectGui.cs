/*
 * Runs the after-stage reward screen as one coroutine. It walks the stage's reward list in four
 * fixed phases: gold, then items, then rubies, then cards. Each reward is shown one at a time with
 * a chest effect, a cutscene and a fading panel. Start hides the main cameras and every other GUI
 * under the UI camera, resets the labels and buttons, then hands NStageInstance's ResultGameData
 * to ShowRewardCard. Between rewards the coroutine polls m_NextSignal, which ShowNextButton clears
 * and OnNextSignal sets again, either from the player's press or from ContinueCheck's timer in
 * repeat games. The Build* coroutines fill the caption, count and rank widgets for one reward,
 * NextRewardCheck decides whether a later phase still has rewards, and when every phase ends the
 * result button container appears, after which OnNextSignal leaves the stage.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using GameLoad;

public class NGameRewardDirectGui : NGuiBase
{
    /// <summary>
    /// Static handle to the live screen, assigned in Awake and set back to null in OnDestroy.
    /// </summary>
    public static NGameRewardDirectGui sm_Instance = null;
    public NGameResultButtonContainer m_ButtonContainer;
    public NPlayer m_RewardPlayer;
    public UILabel m_TxCaption;
    public UILabel m_TxItemCount;
    /// <summary>
    /// Counter widgets that BuildGold and BuildRuby set to the reward count, or clear when the item
    /// is permanent.
    /// </summary>
    public NUINumberCounter m_TxGoldCount;
    public NUINumberCounter m_TxRubyCount;
    public UIGrid m_GridRank;
    /// <summary>
    /// BuildItem replaces this with the NUpdateItemInfo found on the current spawned effect, so
    /// after the first item its value comes from that effect rather than from the inspector.
    /// </summary>
    public NUpdateItemInfo m_UpdateItemInfo;
    public NUpdateItemInfo m_UpdateGoldInfo;
    public NUpdateItemInfo m_UpdateRubyInfo;
    public GameObject m_Camera;
    /// <summary>
    /// Spawn points under which SpawnEffect parents the chest or card effect for each phase.
    /// </summary>
    public GameObject m_PlayerEffSpawn;
    public GameObject m_ItemEffSpawn;
    public GameObject m_GoldEffSpawn;
    public GameObject m_RubyEffSpawn;
    /// <summary>
    /// Per-phase render roots; ShowRenderObj leaves at most one of them active.
    /// </summary>
    public GameObject m_PlayerRenderObj;
    public GameObject m_ItemRenderObj;
    public GameObject m_GoldRenderObj;
    public GameObject m_RubyRenderObj;
    /// <summary>
    /// Its active state is what OnNextSignal tests to choose between advancing to the next reward
    /// and leaving the stage.
    /// </summary>
    public GameObject m_NextSignalButtonObj;
    public GameObject m_CaptionObj;
    public CinemaDirector.Cutscene m_CutscenePlayer;
    public CinemaDirector.Cutscene m_CutsceneItem;
    public CinemaDirector.Cutscene m_CutsceneGold;
    public CinemaDirector.Cutscene m_CutsceneRuby;
    public NUpdateCardInstInfo m_RewardCardInfo;
    public UIPanel m_GoldPanel;
    public UIPanel m_ItemPanel;
    public UIPanel m_RubyPanel;
    public UIPanel m_NextPanel;
    /// <summary>
    /// Fade-in tweens, restarted from factor 0 after each reward is built, once the matching
    /// panel's alpha has been set to 0.
    /// </summary>
    public TweenAlpha m_TwAlphaGold;
    public TweenAlpha m_TwAlphaItem;
    public TweenAlpha m_TwAlphaRuby;
    public TweenAlpha m_TwAlphaNext;
    public GameObject m_BtnShowSimpleObj;
    public GameObject m_BtnShowDetailObj;

    /// <summary>
    /// Layer name that SpawnEffect resolves with LayerMask.NameToLayer and applies to the spawn
    /// point.
    /// </summary>
    public string m_CameraLayer = "GuiPlayer";
    /// <summary>
    /// Instance created by SetCardEffect, destroyed and replaced on its next call.
    /// </summary>
    protected GameObject m_CardSpwanEffect;
    /// <summary>
    /// Values for ShowRenderObj. They start at 1 &lt;&lt; 1 (Player = 2), and ShowRenderObj
    /// compares them as single values, not as combined flags.
    /// </summary>
    protected enum NRewardContent
    {
        None = 0,
        Player = 1 << 1,
        Ruby = 1 << 2,
        Honor = 1 << 3,
        Item = 1 << 4,
        Gold = 1 << 5,
        Crystal = 1 << 6,
    };
    /// <summary>
    /// The one effect instance SpawnEffect keeps alive; each call destroys it before making a new
    /// one, and BuildItem reads its NUpdateItemInfo.
    /// </summary>
    private GameObject m_SpawnEffObj = null;

    /// <summary>
    /// Bit flags for NextRewardCheck: Gold is 1, Card 2, Item 4, Ruby 8, Honor 16 and Crystal 32,
    /// so they can be ORed into one argument.
    /// </summary>
    protected enum RewardMask
    {
        Gold = 1 << 0,
        Card = 1 << 1,
        Item = 1 << 2,
        Ruby = 1 << 3,
        Honor = 1 << 4,
        Crystal = 1 << 5,
    }
    /// <summary>
    /// NextRewardCheck visits the masks in this order and stops at the first kind found to have
    /// rewards.
    /// </summary>
    protected RewardMask[] m_RewardBitMask = { RewardMask.Gold, RewardMask.Card, RewardMask.Item, RewardMask.Ruby, RewardMask.Honor, RewardMask.Crystal };

    /// <summary>
    /// Seconds a repeat game waits on one reward before ContinueCheck advances by itself; at 0 it
    /// advances on the first call with a nonzero deltaTime.
    /// </summary>
    public float m_ContinueTime = 0f;
    /// <summary>
    /// Time added up by ContinueCheck for the reward being shown; set back to 0 before each wait
    /// loop.
    /// </summary>
    protected float m_ContinueDelay = 0f;
    /// <summary>
    /// True means the coroutine does not wait. It starts true and only ShowNextButton(true) clears
    /// it, so when no next button is shown no wait loop blocks.
    /// </summary>
    protected bool m_NextSignal = true;

    /// <summary>
    /// Registers the singleton in Awake, which Unity runs before any Start, so other objects can
    /// find the screen from their own Start.
    /// </summary>
    protected virtual void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        // The time scale is set from the default acceleration setting before any other setup.
        NSession.TimeScale = NConstantsCS.GameSetting.DefAcceleration;

        // Switches off the game manager's main camera; the NMainCamera system is switched off
        // further down.
        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_MainCamera != null)
            NGameManager.sm_GameManager.m_MainCamera.gameObject.SetActive(false);

        // Starts with no render root active; ShowRank(0) hides every rank child because i + 1 < 0
        // is never true.
        ShowRenderObj(NRewardContent.None);
        ShowRank(0);

        // The next button and the result buttons stay hidden until ShowNextButton and the end of
        // ShowRewardCard turn them on.
        if (m_NextSignalButtonObj != null)
            m_NextSignalButtonObj.SetActive(false);

        if (m_ButtonContainer != null)
        {
            m_ButtonContainer.gameObject.SetActive(false);
            m_ButtonContainer.SetButtonActive(false);
        }

        if (m_CaptionObj != null)
            m_CaptionObj.SetActive(false);

        if (m_TxItemCount != null)
            m_TxItemCount.text = string.Empty;

        if (m_TxRubyCount != null)
            m_TxRubyCount.SetText(string.Empty);

        if (m_TwAlphaItem != null)
            m_TwAlphaItem.enabled = false;

        if (m_TwAlphaRuby != null)
            m_TwAlphaRuby.enabled = false;

        if (m_TwAlphaRuby != null)
            m_TwAlphaRuby.enabled = false;

        NMainCamera mainCam = NUtil.GetMainCameraSystem();
        if (mainCam != null)
            mainCam.gameObject.SetActive(false);

        // Only the button that switches to the other mode is shown: the detail button in simple
        // mode, the simple button otherwise.
        if (NConfigManager.SimpleReward)
        {
            if (m_BtnShowSimpleObj != null)
                m_BtnShowSimpleObj.SetActive(false);

            if (m_BtnShowDetailObj != null)
                m_BtnShowDetailObj.SetActive(true);
        }
        else
        {
            if (m_BtnShowSimpleObj != null)
                m_BtnShowSimpleObj.SetActive(true);

            if (m_BtnShowDetailObj != null)
                m_BtnShowDetailObj.SetActive(false);
        }

        // Hides every sibling GUI under the UI camera so that only this screen stays visible.
        ShowAnotherGui(false);

        // With no stage instance, result stays null and ShowRewardCard closes the screen at once.
        NResultGameData result = null;
        if (NStageInstance.sm_Instance != null)
            result = NStageInstance.sm_Instance.ResultGameData;
        StartCoroutine(ShowRewardCard(result));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// Activates the first rank - 1 children of m_GridRank and hides the rest. Example: rank 3
    /// leaves i = 0 and 1 active (1 &lt; 3, 2 &lt; 3) and hides i = 2 (3 &lt; 3 is false); rank 0
    /// or 1 hides all of them.
    /// </summary>
    protected void ShowRank(int rank)
    {
        if (m_GridRank != null)
        {
            for (int i = 0; i < m_GridRank.transform.childCount; ++i)
            {
                if (i + 1 < rank)
                {
                    m_GridRank.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    m_GridRank.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    protected void SetCaptionString(string capStr)
    {
        if (m_TxCaption != null)
            m_TxCaption.text = capStr;
    }

    /// <summary>
    /// Deactivates all four render roots, then reactivates the one that matches eflag. Honor,
    /// Crystal, None and any combined value leave all four hidden.
    /// </summary>
    protected virtual void ShowRenderObj(NRewardContent eflag)
    {
        if (m_PlayerRenderObj != null)
            m_PlayerRenderObj.SetActive(false);

        if (m_ItemRenderObj != null)
            m_ItemRenderObj.SetActive(false);

        if (m_GoldRenderObj != null)
            m_GoldRenderObj.SetActive(false);

        if (m_RubyRenderObj != null)
            m_RubyRenderObj.SetActive(false);

        switch (eflag)
        {
            case NRewardContent.Player:
                {
                    if (m_PlayerRenderObj != null)
                        m_PlayerRenderObj.SetActive(true);
                }
                break;
            case NRewardContent.Item:
                {
                    if (m_ItemRenderObj != null)
                        m_ItemRenderObj.SetActive(true);
                }
                break;
            case NRewardContent.Gold:
                {
                    if (m_GoldRenderObj != null)
                        m_GoldRenderObj.SetActive(true);
                }
                break;
            case NRewardContent.Ruby:
                {
                    if (m_RubyRenderObj != null)
                        m_RubyRenderObj.SetActive(true);
                }
                break;
            case NRewardContent.Honor:
                break;
            case NRewardContent.Crystal:
                break;
        }
    }

    /// <summary>
    /// Keeps one effect alive by destroying m_SpawnEffObj before instantiating effectPrefab. A null
    /// prefab returns early and leaves the previous effect in place. The new instance is placed at
    /// the spawn point's origin, and the m_CameraLayer layer is applied to the spawn point through
    /// NUtil.SetLayer. With a null spawn point the instance stays unparented at its prefab
    /// position.
    /// </summary>
    protected void SpawnEffect(GameObject spwanObj, GameObject effectPrefab)
    {
        if (effectPrefab == null)
            return;

        if (m_SpawnEffObj != null)
        {
            Destroy(m_SpawnEffObj);
            m_SpawnEffObj = null;
        }

        m_SpawnEffObj = Instantiate(effectPrefab);
        if (spwanObj != null && m_SpawnEffObj != null)
        {
            m_SpawnEffObj.transform.parent = spwanObj.transform;
            m_SpawnEffObj.transform.localPosition = Vector3.zero;
            NUtil.SetLayer(spwanObj, LayerMask.NameToLayer(m_CameraLayer), string.Empty);
        }
    }

    /// <summary>
    /// Sets the active state of each direct child of the UI camera except this screen's own
    /// transform. Returns without doing anything if the manager or its UI camera is missing.
    /// </summary>
    protected void ShowAnotherGui(bool bShow)
    {
        if (NManagerBase.sm_BaseInstance == null)
            return;

        GameObject uiCam = NManagerBase.sm_BaseInstance.UI_Cam;
        if (uiCam == null)
            return;

        for (int i = 0; i < uiCam.transform.GetChildCount(); ++i)
        {
            Transform trGuiObj = uiCam.transform.GetChild(i);
            if (trGuiObj == null || trGuiObj == transform)
                continue;

            trGuiObj.gameObject.SetActive(bShow);
        }
    }

    /// <summary>
    /// Shows rewards in a fixed order: gold, items, rubies, cards. Inside a phase each reward waits
    /// for m_NextSignal before the next one is built. A null result closes the screen without
    /// showing anything.
    /// </summary>
    protected virtual IEnumerator ShowRewardCard(NResultGameData result)
    {
        if (result == null)
        {
            OnNotify_Close();
            yield break;
        }

        // Honor, crystal and diamond rewards are all appended to items, so they go through
        // BuildItem. Within items the order is item, honor, crystal, diamond rather than the order
        // of the server list.
        List<NetRewardData> cards = new List<NetRewardData>();
        List<NetRewardData> items = new List<NetRewardData>();
        List<NetRewardData> rubys = new List<NetRewardData>();
        List<NetRewardData> golds = new List<NetRewardData>();

        if (result.result_reward_datas != null)
        {
            NetRewardData[] cardRewardDatas = System.Array.FindAll(result.result_reward_datas, delegate (NetRewardData s)
            {
                return s.RewardReposit == NRewardReposit.CardInven;
            });
            if (cardRewardDatas != null && cardRewardDatas.Length > 0)
                cards.AddRange(cardRewardDatas);

            NetRewardData[] rubyRewardDatas = System.Array.FindAll(result.result_reward_datas, delegate (NetRewardData s)
            {
                return s.RewardReposit == NRewardReposit.RubyInven;
            });
            if (rubyRewardDatas != null && rubyRewardDatas.Length > 0)
                rubys.AddRange(rubyRewardDatas);

            NetRewardData[] itemsRewardDatas = System.Array.FindAll(result.result_reward_datas, delegate (NetRewardData s)
            {
                return s.RewardReposit == NRewardReposit.ItemInven;
            });
            if (itemsRewardDatas != null && itemsRewardDatas.Length > 0)
                items.AddRange(itemsRewardDatas);

            NetRewardData[] honorRewardDatas = System.Array.FindAll(result.result_reward_datas, delegate (NetRewardData s)
            {
                return s.RewardReposit == NRewardReposit.HonorInven;
            });
            if (honorRewardDatas != null && honorRewardDatas.Length > 0)
                items.AddRange(honorRewardDatas);

            NetRewardData[] crystalRewardDatas = System.Array.FindAll(result.result_reward_datas, delegate (NetRewardData s)
            {
                return s.RewardReposit == NRewardReposit.CrystalInven;
            });
            if (crystalRewardDatas != null && crystalRewardDatas.Length > 0)
                items.AddRange(crystalRewardDatas);

            NetRewardData[] diamondRewardDatas = System.Array.FindAll(result.result_reward_datas, delegate (NetRewardData s)
            {
                return s.RewardReposit == NRewardReposit.DiamondInven;
            });
            if (diamondRewardDatas != null && diamondRewardDatas.Length > 0)
                items.AddRange(diamondRewardDatas);

            // Only gold with RewardWay Drop gets a gold phase; gold given any other way is not
            // collected here.
            NetRewardData[] goldRewardDatas = System.Array.FindAll(result.result_reward_datas, delegate (NetRewardData s)
            {
                return (s.RewardReposit == NRewardReposit.GoldInven && s.RewardWay == NRewardWay.Drop);
            });
            if (goldRewardDatas != null && goldRewardDatas.Length > 0)
                golds.AddRange(goldRewardDatas);
        }

        // Drop gold is read again from the stage instance rather than from golds; it feeds the
        // gold caption and the empty-reward log.
        int nClearGold = 0;
        int nDropGold = 0;
        if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.ResultGameData != null)
            NStageInstance.sm_Instance.ResultGameData.GetResultGold(out nClearGold, out nDropGold);

        // Logs an error when drop gold is 0 and items, rubies and cards are all empty, then
        // carries on; every phase is then skipped and the result buttons appear at once.
        if (nDropGold == 0 && items != null && items.Count == 0 && rubys != null && rubys.Count == 0 && cards != null && cards.Count == 0)
            Debug.LogError("NGameRewardDirectGui::ShowRewardCard:: reward none.");

        if (golds != null && golds.Count > 0)
        {
            ShowRenderObj(NRewardContent.Gold);

            GameObject effect = null;
            // The load callback stores the prefab in effect. If loading yields nothing, effect
            // stays null and SpawnEffect does nothing for this phase.
            if (AssetLoader.sm_Instance != null && !string.IsNullOrEmpty("bundle/shape/effect/sceneEff/fx_reward_gold_chestBox.prefab"))
            {
                yield return AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.Load_Asset<GameObject>("bundle/shape/effect/sceneEff/fx_reward_gold_chestBox.prefab",
                    delegate (GameObject value)
                    {
                        effect = value;
                    }, false, true, CachingType.Mortality_LoadStep));
            }

            if (m_CaptionObj != null)
                m_CaptionObj.SetActive(true);

            for (int i = 0; i < golds.Count; ++i)
            {
                NetRewardData reward_data = golds[i];
                if (reward_data == null)
                    continue;

                // The chest effect is spawned before building and again after, so the second call
                // destroys the first instance and starts a fresh one together with the cutscene.
                SpawnEffect(m_GoldEffSpawn, effect);

                // The panel is made transparent and its tween stopped, so the widgets are filled
                // while hidden; the tween is then restarted from 0 to fade them in.
                if (m_GoldPanel != null)
                    m_GoldPanel.alpha = 0f;

                if (m_TwAlphaGold != null)
                    m_TwAlphaGold.enabled = false;

                yield return StartCoroutine(BuildGold(reward_data));

                if (m_TwAlphaGold != null)
                {
                    m_TwAlphaGold.tweenFactor = 0f;
                    m_TwAlphaGold.enabled = true;
                }
                // Gold defaults to no button, so gold entries before the last do not wait. On the
                // last one the button appears if items exist or any card, item, ruby, honor or
                // crystal reward is in the raw list. Example: one gold reward and one card reward
                // gives true through the Card mask.
                bool bNextSignalButton = false;
                if (result.result_reward_datas != null && i == golds.Count - 1)
                    bNextSignalButton = items.Count > 0 || NextRewardCheck(RewardMask.Card | RewardMask.Item | RewardMask.Ruby | RewardMask.Honor | RewardMask.Crystal, result.result_reward_datas);

                ShowNextButton(bNextSignalButton);
                SpawnEffect(m_GoldEffSpawn, effect);

                if (m_CutsceneGold != null)
                {
                    m_CutsceneGold.Stop();
                    m_CutsceneGold.Play();
                }

                // The caption shows the stage's drop gold total in the localized Format_GoldAdd
                // string, replacing the item name that BuildGold set.
                SetCaptionString(string.Format(NUtil.Localize("Format_GoldAdd"), NUtil.GetMoneyString(nDropGold.ToString())));
                
                // Resets the auto-advance timer, then polls once per frame. In repeat games
                // ContinueCheck may call OnNextSignal; otherwise only the player's press ends the
                // loop.
                m_ContinueDelay = 0f;
                while (!m_NextSignal)
                {
                    ContinueCheck();

                    yield return new WaitForEndOfFrame();
                }
            }
        }

        if (items != null && items.Count > 0)
        {
            ShowRenderObj(NRewardContent.Item);

            GameObject effect = null;
            if (AssetLoader.sm_Instance != null && !string.IsNullOrEmpty("bundle/shape/effect/sceneEff/fx_reward_item_chestBox.prefab"))
            {
                yield return AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.Load_Asset<GameObject>("bundle/shape/effect/sceneEff/fx_reward_item_chestBox.prefab",
                    delegate (GameObject value)
                    {
                        effect = value;
                    }, false, true, CachingType.Mortality_LoadStep));
            }

            // Items hide the caption object that the gold phase turned on.
            if (m_CaptionObj.activeSelf)
                m_CaptionObj.SetActive(false);
            
            m_ContinueDelay = 0f;

            for (int i = 0; i < items.Count; ++i)
            {
                NetRewardData reward_data = items[i];
                if (reward_data == null)
                    continue;

                SpawnEffect(m_ItemEffSpawn, effect);

                if (m_ItemPanel != null)
                    m_ItemPanel.alpha = 0f;

                if (m_TwAlphaItem != null)
                    m_TwAlphaItem.enabled = false;

                yield return StartCoroutine(BuildItem(reward_data));

                if (m_CutsceneItem != null)
                {
                    m_CutsceneItem.Stop();
                    m_CutsceneItem.Play();
                }

                if (m_TwAlphaItem != null)
                {
                    m_TwAlphaItem.tweenFactor = 0f;
                    m_TwAlphaItem.enabled = true;
                }

                // Items default to showing the button. On the last item it stays only if a card or
                // ruby reward follows. Example: items plus cards gives true, while items alone
                // gives false and the phase ends without waiting.
                bool bNextSignalButton = true;
                if (result.result_reward_datas != null && i == items.Count - 1)
                    bNextSignalButton = NextRewardCheck(RewardMask.Card | RewardMask.Ruby, result.result_reward_datas);

                ShowNextButton(bNextSignalButton);

                m_ContinueDelay = 0f;
                while (!m_NextSignal)
                {
                    ContinueCheck();

                    yield return new WaitForEndOfFrame();
                }
            }
        }

        if (rubys != null && rubys.Count > 0)
        {
            ShowRenderObj(NRewardContent.Ruby);  

            GameObject effect = null;
            if (AssetLoader.sm_Instance != null && !string.IsNullOrEmpty("bundle/shape/effect/sceneEff/fx_reward_ruby_chestBox.prefab"))
            {
                yield return AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.Load_Asset<GameObject>("bundle/shape/effect/sceneEff/fx_reward_ruby_chestBox.prefab",
                    delegate (GameObject value)
                    {
                        effect = value;
                    }, false, true, CachingType.Mortality_LoadStep));
            }

            if (m_CaptionObj != null)
                m_CaptionObj.SetActive(true);
            
            m_ContinueDelay = 0f;

            for (int i = 0; i < rubys.Count; ++i)
            {
                NetRewardData reward_data = rubys[i];
                if (reward_data == null)
                    continue;

                SpawnEffect(m_RubyEffSpawn, effect);

                if (m_RubyPanel != null)
                    m_RubyPanel.alpha = 0f;

                if (m_TwAlphaRuby != null)
                    m_TwAlphaRuby.enabled = false;

                yield return StartCoroutine(BuildRuby(reward_data));

                if (m_CutsceneRuby != null)
                {
                    m_CutsceneRuby.Stop();
                    m_CutsceneRuby.Play();
                }

                if (m_TwAlphaRuby != null)
                {
                    m_TwAlphaRuby.tweenFactor = 0f;
                    m_TwAlphaRuby.enabled = true;
                }

                // On the last ruby the button stays only when card rewards follow.
                bool bNextSignalButton = true;
                if (result.result_reward_datas != null && i == rubys.Count - 1)
                    bNextSignalButton = NextRewardCheck(RewardMask.Card, result.result_reward_datas);

                ShowNextButton(bNextSignalButton);

                m_ContinueDelay = 0f;
                while (!m_NextSignal)
                {
                    ContinueCheck();

                    yield return new WaitForEndOfFrame();
                }
            }
        }

        if (cards != null && cards.Count > 0)
        {
            ShowRenderObj(NRewardContent.Player);   

            GameObject effect = null;
            if (AssetLoader.sm_Instance != null && !string.IsNullOrEmpty("bundle/shape/effect/sceneEff/NCardEffectPreFab.prefab"))
            {
                yield return AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.Load_Asset<GameObject>("bundle/shape/effect/sceneEff/NCardEffectPreFab.prefab",
                    delegate (GameObject value)
                    {
                        effect = value;
                    }, false, true, CachingType.Mortality_LoadStep));
            }

            if (m_CaptionObj != null)
                m_CaptionObj.SetActive(true);
            
            m_ContinueDelay = 0f;

            for (int i = 0; i < cards.Count; ++i)
            {
                NetRewardData reward_data = cards[i];
                if (reward_data == null)
                    continue;

                // The card effect is spawned before BuildPlayer starts loading the model.
                SpawnEffect(m_PlayerEffSpawn, effect);

                yield return StartCoroutine(BuildPlayer(reward_data));

                if (m_CutscenePlayer != null)
                {
                    m_CutscenePlayer.Stop();
                    m_CutscenePlayer.Play();
                }
                
                // Every card except the last waits on the button. The last never waits, and the
                // result buttons appear right after it.
                bool bNextSignalButton = true;
                if (i == cards.Count - 1)
                    bNextSignalButton = false;

                ShowNextButton(bNextSignalButton);

                m_ContinueDelay = 0f;
                while (!m_NextSignal)
                {
                    ContinueCheck();

                    yield return new WaitForEndOfFrame();
                }
            }
        }

        // After all phases the next button is hidden and the result buttons appear, which switches
        // OnNextSignal over to leaving the stage.
        if (m_NextSignalButtonObj != null)
            m_NextSignalButtonObj.SetActive(false);

        if (m_ButtonContainer != null)
        {
            m_ButtonContainer.gameObject.SetActive(true);
            m_ButtonContainer.SetButtonActive(true);
        }
    }

    /// <summary>
    /// Replaces the previous card spawn effect with a new instance of prefab under the player
    /// render root, on the reward player's layer. A null prefab still destroys the old effect.
    /// </summary>
    protected void SetCardEffect(GameObject prefab)
    {
        if (m_CardSpwanEffect != null)
            Destroy(m_CardSpwanEffect);

        if (prefab != null)
        {
            m_CardSpwanEffect = Instantiate(prefab);
            if (m_PlayerRenderObj != null)
                m_CardSpwanEffect.transform.parent = m_PlayerRenderObj.transform;

            if (m_RewardPlayer != null)
                NGUITools.SetChildLayer(m_CardSpwanEffect.transform, m_RewardPlayer.gameObject.layer);
        }
    }

    /// <summary>
    /// Chooses the count label from the spawned effect's NUpdateItemInfo when there is one. For
    /// None grade the grade label is used to show the count instead. The chosen label stays in
    /// m_TxItemCount for later items.
    /// </summary>
    protected virtual IEnumerator BuildItem(NetRewardData reward_data)
    {
        // When the reward index has no item data, the method returns without touching the UI, so
        // the previous reward's caption and count stay.
        NItemData item_data = NDataManager.sm_Instance.FindItemData(reward_data.RewardIndex);
        if (item_data == null)
            yield break;

        if (m_SpawnEffObj != null)
        {
            m_UpdateItemInfo = m_SpawnEffObj.GetComponent<NUpdateItemInfo>();
            if (m_UpdateItemInfo != null)
            {
                if (item_data.GetItemGrade() == NItemGradeName.None)
                {
                    if (m_UpdateItemInfo.TxGrad != null)
                        m_TxItemCount = m_UpdateItemInfo.TxGrad;
                }
                else
                {
                    if (m_UpdateItemInfo.TxCount != null)
                        m_TxItemCount = m_UpdateItemInfo.TxCount;
                }
            }
        }

        // Hands the item data to whichever info component is current so the effect can show its
        // icon or details.
        if (m_UpdateItemInfo != null)
        {
            m_UpdateItemInfo.Item_Data = item_data;
        }
        else
        {
            NUpdateItemInfo uii = null;
            if (m_SpawnEffObj != null)
                uii = m_SpawnEffObj.GetComponent<NUpdateItemInfo>();

            if (uii != null)
                uii.Item_Data = item_data;
        }

        // Equipment types get the grade name before the item name, joined by a space; every other
        // type shows the name alone.
        string rewardItemName = string.Empty;
        switch (item_data.m_ItemType)
        {
            case NItemType.Weapon:
            case NItemType.Armor:
            case NItemType.Gloves:
            case NItemType.Shose:
            case NItemType.Ring:
            case NItemType.Necklace:
                rewardItemName = string.Format("{0} {1}", item_data.GetItemGradeNameNS(), item_data.GetItemNameNS());
                break;
            default:
                rewardItemName = item_data.GetItemNameNS();
                break;
        }

        SetCaptionString(rewardItemName);
        if (m_TxCaption != null)
            m_TxCaption.color = item_data.GetItemGradeColor();

        // Permanent items show no count. Others show the count cast to int with an x prefix; for
        // example, RewardCount 3 gives "x3".
        if (m_TxItemCount != null)
        {
            UILabel lb = m_TxItemCount.GetComponent<UILabel>();
            if (lb != null)
            {
                if (item_data.m_ItemUseType != NItemUseType.Permanent)
                    lb.text = string.Format("x{0}", (int)reward_data.RewardCount);
                else
                    lb.text = string.Empty;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Fills the gold widgets for one reward: the caption with the item name and grade colour, the
    /// counter with RewardCount, and the rank row from the item grade. Missing item data returns
    /// before any widget changes.
    /// </summary>
    protected virtual IEnumerator BuildGold(NetRewardData reward_data)
    {
        NItemData item_data = NDataManager.sm_Instance.FindItemData(reward_data.RewardIndex);
        if (item_data == null)
            yield break;

        if (m_UpdateGoldInfo != null)
        {
            m_UpdateGoldInfo.Item_Data = item_data;
        }

        SetCaptionString(item_data.GetItemNameNS());
        m_TxCaption.color = item_data.GetItemGradeColor();

        if (m_TxGoldCount != null)
        {
            if (item_data.m_ItemUseType != NItemUseType.Permanent)
            {
                m_TxGoldCount.Number = reward_data.RewardCount;
            }
            else
            {
                m_TxGoldCount.SetText(string.Empty);
            }
        }

        // Example: grade 4 shows three rank children, because ShowRank activates rank - 1 of them.
        ShowRank(item_data.m_ItemGrade);

        yield return null;
    }

    /// <summary>
    /// Same steps as BuildGold, applied to the ruby info and counter. ShowRenderObj(Ruby) has
    /// already run in ShowRewardCard, so these widgets are visible.
    /// </summary>
    protected virtual IEnumerator BuildRuby(NetRewardData reward_data)
    {
        NItemData item_data = NDataManager.sm_Instance.FindItemData(reward_data.RewardIndex);
        if (item_data == null)
            yield break;

        if (m_UpdateRubyInfo != null)
        {
            m_UpdateRubyInfo.Item_Data = item_data;
        }

        SetCaptionString(item_data.GetItemNameNS());
        m_TxCaption.color = item_data.GetItemGradeColor();

        if (m_TxRubyCount != null)
        {
            if (item_data.m_ItemUseType != NItemUseType.Permanent)
            {
                m_TxRubyCount.Number = reward_data.RewardCount;
            }
            else
            {
                m_TxRubyCount.SetText(string.Empty);
            }
        }

        ShowRank(item_data.m_ItemGrade);

        yield return null;
    }

    /// <summary>
    /// Builds the 3D card preview. It sets caption and rank from the card data, loads the card's
    /// model, then builds m_RewardPlayer from a new NCardInstance with full life and mana and plays
    /// the idle and intro social animations. A missing card returns before any change; a missing
    /// model returns after caption and rank are already set.
    /// </summary>
    protected virtual IEnumerator BuildPlayer(NetRewardData reward_data)
    {
        if (reward_data == null)
            yield break;

        NCardData card_data = NDataManager.sm_Instance.FindCardData(reward_data.RewardIndex);
        if (card_data == null)
            yield break;

        SetCaptionString(card_data.GetCardNameNS());
        m_TxCaption.color = card_data.GetCardGradeColor();

        ShowRank(card_data.m_InitGrade);

        GameObject model = null;
        if (AssetLoader.sm_Instance != null && card_data != null)
        {
            string modelPath = card_data.GetModelPath();
            yield return AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.Load_Asset<GameObject>(modelPath,
                delegate (GameObject value)
                {
                    model = value;
                }, false, false, CachingType.Mortality_LoadStep));
        }

        if (model == null)
        {
            Debug.LogWarning("BuildPlayer model null");
            yield break;
        }

        if (model != null)
        {
            // Disables any LODSwitcher found under the loaded model.
            LODSwitcher LD = model.GetComponentInChildren<LODSwitcher>();
            if (LD != null)
                LD.enabled = false;
        }

        // Turns the player render root on directly as well, in addition to ShowRenderObj(Player)
        // in ShowRewardCard.
        if (m_PlayerRenderObj != null)
            m_PlayerRenderObj.SetActive(true);

        if (m_RewardCardInfo != null)
        {
            m_RewardCardInfo.Card_Data = card_data;
            m_RewardCardInfo.StartUpdateByCardInstCo();
        }

        // RewardIndex is cast to int to build the card instance.
        NCardInstance newInst = new NCardInstance((int)reward_data.RewardIndex);
        if (newInst != null && m_RewardPlayer != null)
        {
            m_RewardPlayer.BuildPlayer(newInst, false, model, false);
            // Life and mana are set to their totals after BuildPlayer, so the preview starts full.
            m_RewardPlayer.m_Ability.Hp = m_RewardPlayer.m_Ability.GetTotalLifeMax(null);
            m_RewardPlayer.m_Ability.Mana = m_RewardPlayer.m_Ability.GetTotalManaMax(null);
            
            m_RewardPlayer.SetRimColor(Color.black, false);

            if (m_RewardPlayer.m_Ai != null)
            {
                m_RewardPlayer.m_Ai.AniState_Stand(NAniState.Idle1);
                m_RewardPlayer.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
            }
        }

        yield return null;
    }

    /// <summary>
    /// While the next button is visible, this only sets m_NextSignal, which ends the current wait
    /// loop. Once the result buttons are showing, it calls ChangePreStage instead. In any other
    /// state it does nothing.
    /// </summary>
    public void OnNextSignal()
    {
        if (m_NextSignalButtonObj != null && m_NextSignalButtonObj.gameObject.activeSelf)
        {
            m_NextSignal = true;
        }
        else if (m_ButtonContainer.gameObject.activeSelf && NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.ChangePreStage();
        }
    }

    /// <summary>
    /// Returns true if any reward kind selected by chekBitMask is present. Gold checks the stage's
    /// drop gold; the other kinds search rewardData by repository. Masks are tried in
    /// m_RewardBitMask order, and the loop stops at the first hit. Example: Card | Ruby with only a
    /// ruby reward fails on Card, then succeeds on Ruby. A null array returns false, even for Gold.
    /// </summary>
    protected bool NextRewardCheck(RewardMask chekBitMask, NetRewardData[] rewardData)
    {
        bool bNextSignalButton = false;
        if (rewardData != null)
        {
            foreach (RewardMask mask in m_RewardBitMask)
            {
                if (bNextSignalButton)
                    break;

                if ((chekBitMask & mask) != 0)
                {
                    switch (mask)
                    {
                        case RewardMask.Gold:
                            {
                                int nClearGold = 0;
                                int nDropGold = 0;
                                if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.ResultGameData != null)
                                    NStageInstance.sm_Instance.ResultGameData.GetResultGold(out nClearGold, out nDropGold);

                                if (nDropGold > 0)
                                    bNextSignalButton = true;
                            }
                            break;
                        case RewardMask.Card:
                            {
                                NetRewardData[] cardRewardDatas = System.Array.FindAll(rewardData, delegate (NetRewardData s)
                                {
                                    return s.RewardReposit == NRewardReposit.CardInven;
                                });

                                if (cardRewardDatas != null && cardRewardDatas.Length > 0)
                                    bNextSignalButton = true;
                            }
                            break;
                        // Item here matches ItemInven only, while ShowRewardCard's items list also
                        // holds honor, crystal and diamond rewards.
                        case RewardMask.Item:
                            {
                                NetRewardData[] itemsRewardDatas = System.Array.FindAll(rewardData, delegate (NetRewardData s)
                                {
                                    return s.RewardReposit == NRewardReposit.ItemInven;
                                });

                                if (itemsRewardDatas != null && itemsRewardDatas.Length > 0)
                                    bNextSignalButton = true;
                            }
                            break;
                        case RewardMask.Ruby:
                            {
                                NetRewardData[] rubyRewardDatas = System.Array.FindAll(rewardData, delegate (NetRewardData s)
                                {
                                    return s.RewardReposit == NRewardReposit.RubyInven;
                                });

                                if (rubyRewardDatas != null && rubyRewardDatas.Length > 0)
                                    bNextSignalButton = true;
                            }
                            break;
                        case RewardMask.Honor:
                            {
                                NetRewardData[] honorRewardDatas = System.Array.FindAll(rewardData, delegate (NetRewardData s)
                                {
                                    return s.RewardReposit == NRewardReposit.HonorInven;
                                });

                                if (honorRewardDatas != null && honorRewardDatas.Length > 0)
                                    bNextSignalButton = true;
                            }
                            break;
                        case RewardMask.Crystal:
                            {
                                NetRewardData[] crystalRewardDatas = System.Array.FindAll(rewardData, delegate (NetRewardData s)
                                {
                                    return s.RewardReposit == NRewardReposit.CrystalInven;
                                });
                                if (crystalRewardDatas != null && crystalRewardDatas.Length > 0)
                                    bNextSignalButton = true;
                            }
                            break;
                    }
                }
            }
        }
        return bNextSignalButton;
    }

    /// <summary>
    /// Showing the button clears m_NextSignal and fades the next panel in from alpha 0, so the
    /// caller waits. Otherwise the signal is set to true and the caller's wait loop exits at once.
    /// With a null button object the caller never waits.
    /// </summary>
    public void ShowNextButton(bool bShow)
    {
        if (m_NextSignalButtonObj != null && bShow)
        {
            m_NextSignal = false;
            m_NextSignalButtonObj.SetActive(true);

            if (m_NextPanel != null)
                m_NextPanel.alpha = 0f;

            if (m_TwAlphaNext != null)
            {
                m_TwAlphaNext.tweenFactor = 0f;
                m_TwAlphaNext.enabled = true;
            }
        }
        else
        {
            m_NextSignal = true;
        }
    }

    /// <summary>
    /// Advances automatically only when NRepeatGameInven reports the current game mode as a repeat
    /// game. Each call adds deltaTime, and once the total exceeds m_ContinueTime while still
    /// waiting, OnNextSignal runs. Example: with m_ContinueTime 2 at 60 frames per second, the call
    /// that takes the total past 2 seconds, about the 121st, advances.
    /// </summary>
    public void ContinueCheck()
    {
        if (NRepeatGameInven.sm_Instance != null)
        {
            NGameMode curGameMode = NGameMode.None;
            if (NGameManager.sm_GameManager != null)
                curGameMode = NGameManager.sm_GameManager.GetGameMode();

            if (NRepeatGameInven.sm_Instance.IsRepeatGame(curGameMode))
            {
                m_ContinueDelay += Time.deltaTime;
                if (m_ContinueTime < m_ContinueDelay && !m_NextSignal)
                    OnNextSignal();
            }
        }
    }

    /// <summary>
    /// Asks for confirmation; on yes the message box calls _ToDetailReward, which is passed here by
    /// name.
    /// </summary>
    public void OnClick_ShowDetailReward()
    {
        NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Label_To_DetailReward"), new NEventDelegate(this, "_ToDetailReward"), null);
    }

    public void OnClick_ShowSimpleReward()
    {
        NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Label_To_SimpleReward"), new NEventDelegate(this, "_ToSimpleReward"), null);
    }

    /// <summary>
    /// Turns simple mode off in the config and hides the detail button; this method does not show
    /// the simple button again.
    /// </summary>
    public void _ToDetailReward()
    {
        NConfigManager.SimpleReward = false;

        if (m_BtnShowDetailObj != null)
            m_BtnShowDetailObj.SetActive(false);
    }

    /// <summary>
    /// Turns simple mode on in the config and hides the simple button; the new mode is read by
    /// Start the next time the screen opens.
    /// </summary>
    public void _ToSimpleReward()
    {
        NConfigManager.SimpleReward = true;

        if (m_BtnShowSimpleObj != null)
            m_BtnShowSimpleObj.SetActive(false);
    }
}
