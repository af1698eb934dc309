/*
 * Lays out the hero deck scene: when a troop is chosen, it stops any spawn still running, clears
 * models whose slot is no longer filled, then runs a coroutine. The coroutine places each player
 * slot on the active formation's anchors, builds models for new cards with a short stagger,
 * attaches head-up and select GUI, and hides empty slots. GUI instances live in two lists that are
 * matched to players through m_AttachObj, and m_ActivePlayerSelectGui decides whether newly built
 * GUI starts visible. A separate detail player is spawned under m_PlayerDetailObj for the
 * single-card view. sm_RtInstance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NRtHeroManager : NHeroManager
{
    public Vector3 m_MoveOffset = Vector3.zero;

    public static NRtHeroManager sm_RtInstance = null;

    public string m_SpawnEffPath; 
	public string m_UnSpawnEffPath; 
	
    public GameObject m_PlayerHeadUpCampGuiPrefab = null;
    public GameObject m_PlayerSelectGuiPrefab = null;

    public string m_cineRandomLevelUp; 
    public string m_RandLevelDlgPath;

    /// <summary>
    /// Filled by BuildHeroGui. SetSpawnDeckListCo destroys and clears every entry before each
    /// spawn, and DestroyPlayerGui removes entries one at a time by m_AttachObj.
    /// </summary>
    List<NPlayerHeadUpGui> m_PlayerHeadUpCampGuiList = new List<NPlayerHeadUpGui>();
    /// <summary>
    /// Entries here get m_AttachObj set to their player's GameObject, which is how BuildHeroGui
    /// detects that a player already has GUI.
    /// </summary>
    List<NPlayerSelectGui> m_PlayerSelectGuiList = new List<NPlayerSelectGui>();

    /// <summary>
    /// Handle to the running spawn coroutine, so a new SetSpawnDeckList call can stop it before
    /// starting another.
    /// </summary>
    private Coroutine	m_DeckSpawnCo;
    /// <summary>
    /// True from the start of a spawn until the coroutine finishes; if it is still true on the next
    /// call, the stopped spawn may have left mismatched models that must be cleared.
    /// </summary>
    private bool        m_IsDeckSpawn = false;
    /// <summary>
    /// Initial visibility for GUI built later by BuildHeroGui. FadeDeckModel and
    /// SetActivePlayerSelectGui keep it in step with the GUI that is already shown.
    /// </summary>
    private bool        m_ActivePlayerSelectGui = true;

    /// <summary>
    /// Read by ChangeToDetail to open the deck edit dialog instead of switching to Detail mode.
    /// </summary>
    private bool        m_DeckEditMode = false;
    [HideInInspector]
    public int          m_SelectedDetailMenuIndex = 2;

    public bool DeckEditMode
    {
        get { return m_DeckEditMode; }
    }
    
    protected override void Awake() 
    {
        base.Awake();

        sm_RtInstance = this;
    }

    protected override void Start() 
    {
        base.Start();

	    if (NUserInstance.sm_Instance != null)
	    {
		    NUserInstance.sm_Instance.Account1stDone(NAccount1st.CardDetail);
	    }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_RtInstance = null;
    }

    /// <summary>
    /// FormationType_None hides every camp object; any other value shows exactly one entry and
    /// hides the rest.
    /// </summary>
    void ShowCampType(NFormationType campType)
    {
        if (campType == NFormationType.FormationType_None)
        {
            // 모두 다 보여주지 않는다.
            foreach (GameObject campTypeObj in m_CampTypeList)
            {
                if (campTypeObj == null)
                    continue;

                campTypeObj.SetActive(false);
            }
        }
        else
        {
            // The list is zero-based while the enum value is offset by one, so an enum value of 3
            // shows element 2 and hides elements 0, 1, 3 and so on.
            int nFormationType = (int)campType - 1;
            // Formation type이 지정된것으로 그것만 보여주자.
            for (int kk = 0; kk < m_CampTypeList.Length; ++kk)
            {
                if (m_CampTypeList[kk] == null)
                    continue;
             
                if (nFormationType == kk)
                {
                    m_CampTypeList[kk].SetActive(true);
                }
                else
                {
                    m_CampTypeList[kk].SetActive(false);
                }
            }

        }
    }

    public override void SetSpawnDeckList(NTroopsNo troopsNo, byte deck_slot_pos = 0)
    {
        // Stored before the early return, so the troop number is recorded even when the HeroDetail
        // session action skips spawning.
        m_SpawnTroopsNo = troopsNo;

        if (NSession.sm_Session != null && 
            NSession.sm_Session.SessionAction == NSessionAction.SessionAction_HeroDetail)
        {
            return;
        }

        // Troop에 지정된 포메이션 정보를 얻어온다. 
        NFormationType campFormationEnum = NCardTroopInven.sm_Instance.GetCampFormation(GetTroopType(), troopsNo);
        SetSpawnDeckList(m_SpawnTroopsNo, campFormationEnum, deck_slot_pos);
    }

    public override void SetSpawnDeckList(NTroopsNo troopsNo, NFormationType formationType, byte deck_slot_pos)
    {
        // Stopping the previous coroutine keeps two spawns from interleaving their yields on the
        // same player slots.
        if (m_DeckSpawnCo != null)
            StopCoroutine(m_DeckSpawnCo);

        m_DeckSpawnCo = null;

        // An interrupted spawn may have built models for the old troop, so every player holding a
        // model loses both its card and its model.
        if (m_IsDeckSpawn)
        {
            m_IsDeckSpawn = false;

            for (int i = 0; i < m_PlayerList.Length; i++)
            {
                var player = m_PlayerList[i];

                if (player != null && player.ModelObjList.Count > 0)
                {
                    player.CardInst = null;

                    player.ClearModel();
                }
            }
        }

        NCardInstance[] deckList = null;

        if (NSession.sm_Session != null)
            deckList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(GetTroopType(), troopsNo);

        // Players are matched to cards by one-based slot position: player i keeps its model only
        // if some card reports slot i + 1. Any player without a match is cleared along with its
        // GUI.
        if (deckList != null)
        {
            for (int i = 0; i < m_PlayerList.Length; i++)
            {
                var player = m_PlayerList[i];

                if (player == null || !player.ExistModel())
                {
                    continue;
                }

                bool exist = false;

                foreach (var cardInst in deckList)
                {
                    if (cardInst == null)
                        continue;

                    if ((i + 1) == cardInst.BaseInfo.GetDeckSlotPos(GetTroopType(), troopsNo))
                    {
                        exist = true;
                        break;
                    }
                }

                if (!exist)
                {
                    player.ClearModel();
                    player.CardInst = null;

                    DestroyPlayerGui(player.gameObject);
                }
            }
        }

        // Set before the coroutine starts, so a call that arrives while it is running takes the
        // cleanup branch above.
        m_IsDeckSpawn = true;

        m_DeckSpawnCo = StartCoroutine(SetSpawnDeckListCo(troopsNo, formationType, deck_slot_pos));
    }

    private void DestroyPlayerGui(GameObject obj)
    {
        // List.Find returns only the first match, so each call removes at most one head-up GUI and
        // one select GUI for obj.
        var headUpGui = m_PlayerHeadUpCampGuiList.Find(s => s.m_AttachObj == obj);

        if (headUpGui != null)
        {
            GameObject.Destroy(headUpGui.gameObject);

            m_PlayerHeadUpCampGuiList.Remove(headUpGui);
        }

        var selectGui = m_PlayerSelectGuiList.Find(s => s.m_AttachObj == obj);

        if (selectGui != null)
        {
            GameObject.Destroy(selectGui.gameObject);

            m_PlayerSelectGuiList.Remove(selectGui);
        }
    }

    private IEnumerator SetSpawnDeckListCo(NTroopsNo troopsNo, NFormationType formationType, byte deck_slot_pos)
    {
        // Needs both player slots and camp formation objects; without either there is nowhere to
        // place heroes.
        if (m_PlayerList == null || m_PlayerList.Length == 0 || m_CampTypeList == null || m_CampTypeList.Length == 0)
            yield break;

        // All GUI is rebuilt from scratch on each spawn, so the removal loops below do not have to
        // track which entries are still valid.
        foreach (var playerHeadUpGui in m_PlayerHeadUpCampGuiList)
        {
            GameObject.Destroy(playerHeadUpGui.gameObject);
        }
        m_PlayerHeadUpCampGuiList.Clear();

        foreach (var playerSelectGui in m_PlayerSelectGuiList)
        {
            GameObject.Destroy(playerSelectGui.gameObject);
        }
        m_PlayerSelectGuiList.Clear();

        // Troop data 및 CardInstance 설정
        NCardInstance[] deckList = null;

        if (NSession.sm_Session != null)
            deckList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(GetTroopType(), troopsNo);

        if (deckList == null)
            yield break;

        // 포메이션이 없는 경우는 기본 포메이션으로 처리하고 포메이션이 있으면 그것을 구해서 사용한다.
        if (formationType == NFormationType.FormationType_None)
        {
            // A troop with no saved formation falls back to FormationType_32, so the ShowCampType
            // call below always receives a real formation.
            formationType = NFormationType.FormationType_32;
        }

        // 포메이션에 따른 포지션
        // 하나만 활서화 시켜준다.
        ShowCampType(formationType);

        // Only the lower bound can take effect, because the upper bound is the value itself; a
        // value of 0 would give -1 and clamp to 0.
        int intTroopsFormation = Mathf.Clamp((int)formationType - 1, 0, (int)formationType);

        NGameObjList posList = null;
        // An index past the list leaves posList null, and the coroutine then stops before moving
        // any player.
        if (intTroopsFormation < m_CampTypeList.Length)
            posList = m_CampTypeList[intTroopsFormation].GetComponent<NGameObjList>();

        if (posList == null || posList.m_GameObjs == null || posList.m_GameObjs.Length == 0)
            yield break;

        // 포지션 셋팅
        for (int playerIndex = 0; playerIndex < m_PlayerList.Length; playerIndex++)
        {
            var player = m_PlayerList[playerIndex];

            if (player != null && posList.m_GameObjs.Length > playerIndex)
            {
                player.transform.position = posList.m_GameObjs[playerIndex].transform.position;
                player.transform.rotation = posList.m_GameObjs[playerIndex].transform.rotation;

                player.gameObject.SetActive(true);
            }
        }

        // 캐릭 셋팅 및 생성
        for (int deckArrayIdx = 0; deckArrayIdx < deckList.Length; deckArrayIdx++)
        {
            var cardInst = deckList[deckArrayIdx];

            if (cardInst == null)
                continue;

            // Deck slot positions are one-based; 0 or less means the card has no slot in this
            // troop and is skipped.
            int slotIdx = cardInst.GetDeckSlotPos(GetTroopType(), troopsNo) - 1;

            if (slotIdx < 0) // 슬롯 인덱스 잘못됨
                continue;

            NPlayer player = null;

            if (slotIdx < m_PlayerList.Length)
                player = m_PlayerList[slotIdx];

            if (player == null)
                continue;

            // 프리뷰 모드일때 변경된 카드의 경우는 불러오게 한다 ( HeroDetail에서 카드를 타고 고려).
            if (player.ExistModel() && player.CardInst != null && player.CardInst.m_CardGuid == cardInst.m_CardGuid)
            {
                // GUI starts visible only outside detail mode and while select GUI is enabled.
                BuildHeroGui(player, ((!IsDetailMode() && m_ActivePlayerSelectGui) ? true : false));
            }
            else
            {
                player.BuildPlayer(cardInst, false);

                // Hp and Mana are filled to their totals so freshly built heroes show full bars.
                player.m_Ability.Hp = player.m_Ability.GetTotalLifeMax();
                player.m_Ability.Mana = player.m_Ability.GetTotalManaMax();

                player.SetColliderSize(0.5f, 1.5f);
              
                if (player.m_Ai != null)
                {
                    player.m_Ai.AniState_Stand(1);
                    player.m_Ai.PlayAniState("idlestand");
                }

                if (m_SkipSpawnEff != true)
                    CreateSpawnEff(player.transform.position);

                BuildHeroGui(player, ((!IsDetailMode() && m_ActivePlayerSelectGui) ? true : false));

                // In detail mode, or during a HeroDetail session action, the deck model is faded
                // so it does not compete with the detail player.
                if (IsDetailMode() || (NSession.sm_Session != null && NSession.sm_Session.SessionAction == NSessionAction.SessionAction_HeroDetail))
                    player.SetFadeModel(true);

                // Each newly built hero adds a 0.2 second pause; three new cards take about 0.6
                // seconds, and reused cards add none. These yields are also the points where a new
                // SetSpawnDeckList can stop this coroutine.
                yield return new WaitForSeconds(0.2f);
            }
        }

        // 캐릭 지우기
        for (int i = 0; i < m_PlayerList.Length; ++i)
        {
            var player = m_PlayerList[i];

            if (player != null && player.CardInst != null)
            {
                bool exist = false;

                for (int j = 0; j < deckList.Length; ++j)
                {
                    if (deckList[j] == null)
                        continue;

                    if (deckList[j].Card_Seq == player.CardInst.Card_Seq)
                    {
                        exist = true;
                        break;
                    }
                }

                if (exist == true)
                    continue;

                // 없어진 캐릭
                player.CardInst = null;
                player.ClearModel();

                DestroyPlayerGui(player.gameObject);
            }
        }

        // Slots left without a card are hidden, including those activated by the positioning loop
        // above.
        for (int i = 0; i < m_PlayerList.Length; i++)
        {
            var player = m_PlayerList[i];

            if (player != null && player.CardInst == null)
            {
                player.gameObject.SetActive(false);
            }
        }

      
        var heroV3RootGui = (NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui);

        if (heroV3RootGui != null && heroV3RootGui.m_HeroDeckAbilityGui != null)
            heroV3RootGui.m_HeroDeckAbilityGui.UpdateHeroDeckAbilityGui(GetTroopType());

        // Reset here, so setting m_SkipSpawnEff suppresses spawn effects for one spawn only.
        m_SkipSpawnEff = false;

        var needTroopDetail = false;

		// If any deck card has DirtyFlag set, troop detail info is requested once. It runs on the
		// session object, so stopping coroutines on this component does not stop it.
		for (int deckIdx = 0; deckIdx < deckList.Length; deckIdx++)
        {
            var card = deckList[deckIdx];
            if (card != null && card.DirtyFlag)
            {
                needTroopDetail = true;
                break;
            }
        }

        if (needTroopDetail && NSession.sm_Session != null)
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopsDetailInfo(GetTroopType(), troopsNo));

        // Clearing both values marks the spawn as finished, so the next SetSpawnDeckList does not
        // wipe the models just built.
        m_DeckSpawnCo = null;
        m_IsDeckSpawn = false;

        yield return null;
    }

    private void BuildHeroGui(NPlayer nPlayer, bool initActive)
    {
        if (nPlayer == null)
            return;
  
        // A player that already has a select GUI (found through m_AttachObj's NPlayer) gets
        // nothing new, so a player does not receive duplicate GUI.
        if (m_PlayerSelectGuiList != null)
        {
            for (int listIndex = 0; listIndex < m_PlayerSelectGuiList.Count; listIndex++)
            {
                if (m_PlayerSelectGuiList[listIndex] == null)
                    continue;

                if (m_PlayerSelectGuiList[listIndex] != null)
                {
                    if (m_PlayerSelectGuiList[listIndex].m_AttachObj != null && m_PlayerSelectGuiList[listIndex].m_AttachObj.GetComponent<NPlayer>() == nPlayer)
                    {
                        return;
                    }
                }
            }
        }

        if (m_PlayerHeadUpCampGuiPrefab != null && NHeroManager.sm_Instance != null)
        {
            // The head-up GUI is bound through UpdatePlayerHeadUpGui, while the select GUI below
            // is bound by setting m_AttachObj directly.
            GameObject guiObj =  NHeroManager.sm_Instance.PushDialog(m_PlayerHeadUpCampGuiPrefab);

            var guiScript = guiObj.GetComponent<NPlayerHeadUpGui>();

            if (guiScript != null)
            {
                guiScript.UpdatePlayerHeadUpGui(nPlayer);

                m_PlayerHeadUpCampGuiList.Add(guiScript);
            }

            guiObj.SetActive(initActive);
        }

        if (m_PlayerSelectGuiPrefab != null && NHeroManager.sm_Instance != null)
        {
            GameObject guiObj =  NHeroManager.sm_Instance.PushDialog(m_PlayerSelectGuiPrefab);

            var guiScript = guiObj.GetComponent<NPlayerSelectGui>();

            if (guiScript != null)
            {
                guiScript.m_AttachObj = nPlayer.gameObject;

                m_PlayerSelectGuiList.Add(guiScript);
            }

            guiObj.SetActive(initActive);
        }
     }

    public override void RemovePlayerList()
    {
        for (int i = 0; i < m_PlayerList.Length; i++)
        {
            var player = m_PlayerList[i];

            // The unspawn effect plays only where a model exists; ClearModel then runs for every
            // player regardless.
            if (player.ExistModel())
				CreateUnSpawnEff(player.transform.position);
            player.ClearModel();
        }
    }

	void CreateSpawnEff(Vector3 pos)
	{
        // No spawn effect while the root GUI is in Detail mode. An empty path also skips the
        // effect, and an asset that fails to load is logged and ignored.
        if(NSceneHeroRootGui.sm_Instance != null && 
           NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
        {
            return;
        }
        
		if (string.IsNullOrEmpty(m_SpawnEffPath) == false) 
		{
			GameObject loaded = AssetLoader.LoadAsset<GameObject>(m_SpawnEffPath, true, GameLoad.CachingType.Mortality_LoadStep);
			if (loaded == null)
	        {
	            Debug.Log ("not exist " + m_SpawnEffPath);
	            return;
	        }

			GameObject go = GameObject.Instantiate (loaded);

			if (go != null) 
			{
				go.transform.position = pos;
			}
		}
	}

	void CreateUnSpawnEff(Vector3 pos)
	{
		// Same checks as CreateSpawnEff, using the unspawn path.
		if(NSceneHeroRootGui.sm_Instance != null && 
           NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
		{
	        return;
		}
		
		if (string.IsNullOrEmpty(m_UnSpawnEffPath) == false) 
		{
			GameObject loaded = AssetLoader.LoadAsset<GameObject>(m_UnSpawnEffPath, true, GameLoad.CachingType.Mortality_LoadStep);
			if (loaded == null)
			{
				Debug.Log ("not exist " + m_UnSpawnEffPath);
				return;
			}
			
			GameObject go = GameObject.Instantiate (loaded);
			
			if (go != null)
			{
				go.transform.position = pos;
			}
		}
	}

    public void SetHeroDeckCollision(bool collision)
    {
        if (m_PlayerList != null)
        {
            for (int i = 0; i < m_PlayerList.Length; ++i)
            {
                if (m_PlayerList[i] == null)
                    continue;

                // Only a BoxCollider on the player object itself is toggled; players without one
                // are left unchanged.
                var col = m_PlayerList[i].GetComponent<BoxCollider>();

                if (col != null)
                    col.enabled = collision;
            }
        }
    }

    public void FadeDeckModel(bool fade, float fadeTime)
    {
        if (m_PlayerList == null) return;

        foreach (NPlayer player in m_PlayerList)
        {
            if (player == null)
                continue;

            player.SetFadeModel(fade, fadeTime);
        }

        // Fading out also hides all select and head-up GUI and records that state, so heroes
        // spawned while faded start with their GUI hidden.
        SetActivePlayerSelectGui(!fade);

        if (m_CampGroupObj != null)
        {
            m_CampGroupObj.SetActive(!fade);
        }
	}

    public void SetActivePlayerSelectGui(bool active)
    {
        // Stored first so GUI built later by BuildHeroGui follows the same visibility as the
        // existing entries.
        m_ActivePlayerSelectGui = active;

        foreach (NPlayerSelectGui playerSelectGui in m_PlayerSelectGuiList)
        {
            if (playerSelectGui != null)
            {
                playerSelectGui.gameObject.SetActive(active);
            }
        }

        foreach (NPlayerHeadUpGui playerHeadUpGui in m_PlayerHeadUpCampGuiList)
        {
            if (playerHeadUpGui != null)
            {
                playerHeadUpGui.gameObject.SetActive(active);
            }
        }
    }


    /// ///////////////////////////////////////////////////////////
    /// Hero Detail
    /// ///////////////////////////////////////////////////////////

    public void SpawnPlayerDetail(NCardInstance cardInst)
    {
        // Only one detail player exists at a time: the previous one is faded and its reference
        // dropped before a new one is created under m_PlayerDetailObj at the local origin.
        if (m_PlayerDetail != null)
        {
            m_PlayerDetail.SetFadeModel(true, 0.5f, true);
            m_PlayerDetail = null;
        }

        if (cardInst != null && m_PlayerDetailObj != null)
        {
            GameObject obj = NCardData.CreatePlayer();

            if (obj != null)
            {
                obj.transform.parent = m_PlayerDetailObj.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;

                m_PlayerDetail = obj.GetComponent<NPlayer>();
            }

            if (m_PlayerDetail != null)
            {
                m_PlayerDetail.BuildPlayer(cardInst, false);
                m_PlayerDetail.SetFadeModel(false, 0.3f);
                m_PlayerDetail.SetUseLOD(false);
                if (m_PlayerDetail.m_Ai)
                {
                    m_PlayerDetail.m_Ai.AniState_Stand(1);
                    m_PlayerDetail.m_Ai.PlayAniState("idlestand");
                    m_PlayerDetail.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
                }
                m_PlayerDetail.m_Ability.Hp = m_PlayerDetail.m_Ability.GetTotalLifeMax();
                m_PlayerDetail.m_Ability.Mana = m_PlayerDetail.m_Ability.GetTotalManaMax();

                // The emotion is applied only when the card sits in a deck slot, meaning
                // GetDeckSlotPos returns a value above 0.
                if (m_PlayerDetail.CardInst.GetDeckSlotPos(GetTroopType()) > 0)
                {
                    if(NCardEmotionManager.sm_Instance != null)
                        NCardEmotionManager.sm_Instance.SetFeelEmotion(m_PlayerDetail, false);
                }
            }
        }
    }

    public bool IsDetailMode()
    {
        // True only when the root GUI is the V3 variant and is in Detail mode; any other root or
        // no root gives false.
        NSceneHeroV3RootGui heroV3RootGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
        if (heroV3RootGui != null)
            return heroV3RootGui.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail;
        return false;
    }

    public void UpdateDetailPlayer()
    {
        var heroV3RootGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;

        if(heroV3RootGui != null)
        { 
            NSceneHeroRootGui.sm_Instance.BuildDetailGui();
            // The detail camera is turned on only for Detail mode and off for None or Deck.
            SetHeroDetailCamera(heroV3RootGui.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail);
        }
    }

    public void SetDeckEditMode(bool deckEdit)
    {
        m_DeckEditMode = deckEdit;

        var heroV3RootGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;

        if (heroV3RootGui)
        {
            heroV3RootGui.ShowDeckEdit(deckEdit);

            // Leaving edit mode clears the troop-in list held by the deck info GUI.
            if (!deckEdit && NHeroDeckInfoGui.sm_Instance != null)
                NHeroDeckInfoGui.sm_Instance.ClearTroopInGuiList();
        }
    }

    public override void ChangeToDetail()
    {
        NSceneHeroV3RootGui heroV3RootGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
        if (heroV3RootGui != null)
        {
            // With the V3 root, edit mode opens the deck edit dialog instead of switching to
            // Detail. Without that root, the session is pointed at the Detail scene stage and the
            // stage is loaded.
            if( m_DeckEditMode )
            {
                NSceneHeroRootGui.sm_Instance.OpenDeckEditdlg();
            }
            else
            {
                NSceneHeroRootGui.sm_Instance.SetHeroDetailMode(NSceneHeroRootGui.NHeroDetailMode.Detail);
            }
        }
        else
        {
            NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Detail;
            LoadToSceneStage();
        }
    }

	public IEnumerator RandomLevelPresent(NCardInstance cardInst, int afterExp)
	{
        // Input is blocked for the whole sequence: the cine plays on the detail player, a 1 second
        // wait passes, the result dialog opens, dependent GUI is refreshed, and only then is the
        // popup closed.
        NPopupNoTouchBox.OpenPopupNoTouchBox(false);

        GameObject cineObj = null; 

		if (m_PlayerDetail != null && string.IsNullOrEmpty(m_cineRandomLevelUp) == false)
		{
            cineObj = m_PlayerDetail.m_CineHandle.PlayCine(m_cineRandomLevelUp);
        }

        yield return new WaitForSeconds (1f);

        GameObject resultDlgObj = PushDialog(m_RandLevelDlgPath);

        if (resultDlgObj != null)
		{
			var dialog = resultDlgObj.GetComponent<NRandomLevelResultDlg>();
			if (dialog != null)
			{
				dialog.UpdateRandomLevelResultDlg(cardInst, afterExp);
			}	
		}


        if (NSceneHeroRootGui.sm_Instance != null)
        	NSceneHeroRootGui.sm_Instance.UpdateGui();

        if (NHeroDeckInvenGui.sm_Instance != null && cardInst != null)
        	NHeroDeckInvenGui.sm_Instance.UpdateCharCardGui(cardInst.m_CardGuid);

        if (NHeroDetailInfoGui.sm_Instance != null)
        	NHeroDetailInfoGui.sm_Instance.UpdateDetailAbility();

        // Head-up GUI is refreshed as well, so deck heroes reflect the card's new level.
        foreach (var headUpGui in m_PlayerHeadUpCampGuiList)
        {
            if(headUpGui != null)
               headUpGui.UpdatePlayerInfo();
        }

		Debug.Log("ClosePopupNoTouchBox - RandomLevelPresent");
        NPopupNoTouchBox.ClosePopupNoTouchBox();

		yield return null;
	}

    public void UpdateDeckAbility()
    {
        // Calculate Current troop ability for s
        foreach(NPlayer player in m_PlayerList)
        {
            // Abilities are rebuilt only for active and enabled players, and again for the detail
            // player, so the totals follow the current card data.
            if(player != null && player.isActiveAndEnabled)       
                player.m_Ability.BuildAbility(player.CardInst);
        }

        if(m_PlayerDetail != null && m_PlayerDetail.isActiveAndEnabled)
            m_PlayerDetail.m_Ability.BuildAbility(m_PlayerDetail.CardInst);
    }
}
