/*
 * Drives the deck panel of the hero screen: party toggles for troop numbers 1 to 3, the card slots
 * of the current deck, and one troop-in widget per camp object. A troop change flows from
 * OnChange_TroopNo into the card inventory's selected troop number and then into
 * UpdateChangeTroopNo. That method refills the slots, respawns the deck in the world, and
 * refreshes deck power, camp type and deck emphasis on other screens. UpdateTroopIn owns
 * m_TroopInGuiList and clears it before each rebuild. The static instance is set in Awake and
 * cleared in OnDestroy.
 */
using UnityEngine;
public class NHeroDeckInfoGui : MonoBehaviour
{
    public GameObject[] m_CampDeckList;
    
	public UIToggle[] m_PartySelectBtnGroup;
    
	public GameObject m_HeroTroopInGui;
    
	public string m_HeroTroopInGuiPath;
	/// <summary>
	/// Holds the instantiated troop-in widgets. The list is created in Awake, before any rebuild
	/// uses it.
	/// </summary>
	protected System.Collections.Generic.List<GameObject> m_TroopInGuiList;
	
	public static NHeroDeckInfoGui sm_Instance = null;
	public static NHeroDeckInfoGui Instance() { return sm_Instance; }
   
	public TweenAlpha m_twAlpha;
	public TweenPosition m_twPos;
	public Vector3 m_MoveVec;
    /// <summary>
    /// Panel position captured at the end of Start. The show and hide tweens move relative to it,
    /// so they should not run before Start.
    /// </summary>
    private Vector3 m_BaseLocalPosition;

    public UIToggle m_tgTroopEdit;
	
	public System.Collections.Generic.List<GameObject> TroopInGuiList
	{
		get { return m_TroopInGuiList; }
	}

    void Awake()
    {
        sm_Instance = this;

		m_TroopInGuiList = new System.Collections.Generic.List<GameObject>();

		if(m_PartySelectBtnGroup != null )
		{
			for(int i = 0; i < m_PartySelectBtnGroup.Length; i++ )
				m_PartySelectBtnGroup[i].gameObject.SetActive(false);
		}
    }

    protected virtual void Start()
    {
		TroopType eTroopType = TroopType.Troop_Base;
		if (NHeroManager.sm_Instance != null)
		{			
			eTroopType = NHeroManager.sm_Instance.GetTroopType();
		}

        NTroopsNo eTroopIdx = NTroopsNo.TroopsNo_None;
		int jMaxCount = 0;

		if( m_PartySelectBtnGroup != null )
			jMaxCount = m_PartySelectBtnGroup.Length;

        if (NCardTroopInven.sm_Instance != null)
        {
            eTroopIdx = NCardTroopInven.sm_Instance.SelectedTroopsNo;
        }

        if (eTroopIdx == NTroopsNo.TroopsNo_None)
            eTroopIdx = NTroopsNo.TroopsNo_1;

        // These troop types show no party toggles at all.
        switch(eTroopType)
        {
			case TroopType.Troop_Pvp:
			case TroopType.Troop_Raid:
			case TroopType.Troop_DeathTemple:
            case TroopType.Troop_RoadTrial:
				jMaxCount = 0;
                break;
        }

		if(m_PartySelectBtnGroup != null )
		{
			for(int j = 0; j < jMaxCount; j++ )
			{
				if( j > m_PartySelectBtnGroup.Length )
					break;
				
				if(m_PartySelectBtnGroup[j] != null)
					m_PartySelectBtnGroup[j].gameObject.SetActive(true);
			}

			if(jMaxCount > 0)
			{
				// The toggle index is the troop number minus one; an enum value of 2 selects
				// toggle 1, and values of 1 or less give 0.
				int jBtnIndex = Mathf.Clamp((int)eTroopIdx-1, 0, (int)eTroopIdx);

                if (jBtnIndex < m_PartySelectBtnGroup.Length && m_PartySelectBtnGroup[jBtnIndex] != null)
				    m_PartySelectBtnGroup[jBtnIndex].value = true;
			}
		}

        m_BaseLocalPosition = transform.localPosition;
    }

    protected void OnDestroy()
    {
        sm_Instance = null; 
    }

    protected void Update()
    {
        
    }
	
	public void OpneHeroDeckInfoGui( bool open )
	{
		if(m_twAlpha != null){
            var sprite = m_twAlpha.gameObject.GetComponent<UISprite>();
            // Starting from the sprite's current alpha lets a fade reverse midway without jumping.
            if (sprite != null)
                 m_twAlpha.from = sprite.color.a;
            else
                m_twAlpha.from = open ? 0.0f : 1.0f;
            m_twAlpha.to = open ? 1.0f : 0.0f;
			m_twAlpha.tweenFactor = 0;
			m_twAlpha.enabled = true;
		}
		if(m_twPos != null){
            // Opening slides from base plus m_MoveVec to base, and closing slides from base to
            // base minus m_MoveVec. With a move of (0,100,0), the panel comes down from 100 above
            // and leaves toward 100 below.
            if (open)
            {
                m_twPos.from = m_BaseLocalPosition + m_MoveVec;
                m_twPos.to = m_BaseLocalPosition;
            }
            else
            {
                m_twPos.from = m_BaseLocalPosition;
                m_twPos.to = m_BaseLocalPosition - m_MoveVec;
            }

			m_twPos.tweenFactor = 0;
			m_twPos.enabled = true;
		}
	}

	public void OnChange_TroopNo(int troopNo)
	{
        int jBtnIndex = Mathf.Clamp(troopNo-1, 0, troopNo);

		if ((jBtnIndex < m_PartySelectBtnGroup.Length) && m_PartySelectBtnGroup[jBtnIndex] != null)
		{
			// Nothing changes unless the toggle at this index is on.
			if (m_PartySelectBtnGroup[jBtnIndex].value == true)
			{
				NTroopsNo eTroopNo = (NTroopsNo)troopNo;

				if ( eTroopNo == NTroopsNo.TroopsNo_None ) 
					eTroopNo = NTroopsNo.TroopsNo_1;
				
				if ( eTroopNo > NTroopsNo.TroopsNo_3 ) 
				{
					Debug.Log("SetDeckInfoGui::troopIdxs(" + troopNo + ") over limit.");
					return;
				}
                // 편성 정보를 요청해야 되는 상황이다.
                bool bRequesting = false;
                // The selected number is stored before the request. When Request_TroopsInfo
                // returns false the panel refreshes at once; otherwise it is not refreshed here.
                if (NCardTroopInven.sm_Instance != null)
                {
                    NCardTroopInven.sm_Instance.SelectedTroopsNo = eTroopNo;
                    bRequesting = NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_Base);
                }
                
                if(false == bRequesting)
                    UpdateChangeTroopNo(eTroopNo);
			}
		}

        // This runs even when the toggle at that index is off, rebuilding any existing troop-in
        // widgets.
        if(m_TroopInGuiList != null && m_TroopInGuiList.Count > 0)
        {
            UpdateTroopIn();
        }
	}

	
	public virtual void UpdateChangeTroopNo( NTroopsNo troopNo )
	{
        SetDeckInfoGui(troopNo);

		// 현재 선택된 편성에 배치한 카드만 월드에 배치 한다.
		if (NHeroManager.sm_Instance)
            NHeroManager.sm_Instance.SetSpawnDeckList(troopNo, 0);

        var sceneHeroGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
        // Deck power and camp type are refreshed only on the V3 root GUI, and only when it has a
        // deck ability panel.
        if (sceneHeroGui != null && sceneHeroGui.m_HeroDeckAbilityGui != null)
        {
            sceneHeroGui.m_HeroDeckAbilityGui.UpdateHeroDeckAbilityGui(GetTroopType(), false);
            sceneHeroGui.UpdateCampType();
        }
        
        if(NHeroDeckInvenGui.sm_Instance)
            NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckEmphasis();
	}

    public virtual TroopType GetTroopType()
    {
        TroopType eTroopType = TroopType.None;
        if (NHeroManager.sm_Instance)
            eTroopType = NHeroManager.sm_Instance.GetTroopType();

        return eTroopType;
    }

    public void ClearTroopInGuiList()
    {
		foreach(GameObject go in m_TroopInGuiList)
		{
			Destroy(go);
		}
		// Destroy is deferred to the end of the frame, but the list is emptied now so new widgets
		// are never mixed with old ones.
		m_TroopInGuiList.Clear();
    }

		
	public virtual void UpdateTroopIn()
	{
		ClearTroopInGuiList();
		
		if(m_CampDeckList == null)
		{
			Debug.Log("UpdateTroopIn::m_CampDeckList is null.");
			return;
		}
		
		GameObject prefab = m_HeroTroopInGui;
		
		if (prefab == null)
		{
			// Without an assigned prefab, the widget is loaded from m_HeroTroopInGuiPath. An empty
			// path or a failed load leaves the list empty.
			if ( string.IsNullOrEmpty(m_HeroTroopInGuiPath) )
				return;
			prefab = AssetLoader.LoadAsset<GameObject>(m_HeroTroopInGuiPath, true, GameLoad.CachingType.Mortality_LoadStep);
		}
		
		if (prefab == false)
        {
			return;
		}

        NFormationType eFormation = NCardTroopInven.sm_Instance.GetCampFormation(NCardTroopInven.sm_Instance.SelectedTroopType, NCardTroopInven.sm_Instance.SelectedTroopsNo);
		if (eFormation == NFormationType.None)
			eFormation = NFormationType.FormationType_32;

		GameObject[] campObjList = null;
		
        if (NHeroManager.sm_Instance != null)
        {
            // Camp objects come only from the real-time hero manager; any other manager yields no
            // widgets.
            NRtHeroManager ns = NHeroManager.sm_Instance as NRtHeroManager;
            if (ns)
                campObjList = ns.GetCampObjList(eFormation);
        }

		if (campObjList != null)
		{
			for (int i = 0; i < campObjList.Length; ++i)
			{
				GameObject go = campObjList[i];
                
			    if (go == null )
					continue;

				// Widgets are parented to the root GUI, not to this panel, and are bound to their
				// camp object through m_AttachObj.
				GameObject newGuiObjs = NGuiBase.AddChild(NSceneRootGuiBase.sm_BaseInstance.gameObject, prefab, false);
                
				if (newGuiObjs != null)
				{
					NHeroTroopInGui Gui = newGuiObjs.GetComponent<NHeroTroopInGui>();
					if (Gui != null)
					{
                        Gui.m_AttachObj = go;
                        // Slots are 1-based and keep the camp index even when earlier objects are
                        // null, so the third camp object is always slot 3.
                        Gui.InitTroopIn(i+1, NTroopsNo.TroopsNo_None);
					}
					
					m_TroopInGuiList.Add(newGuiObjs);
				}
			}
		}
	}

	public void ChangeTroopIn()
	{
		if(null != m_TroopInGuiList )
		{
            bool bExist = false; 
            foreach(GameObject go in m_TroopInGuiList)
			{
                // Rebuilds only while at least one troop-in widget is active, so a hidden overlay
                // is left alone.
                if (go.activeSelf)
                {
                    bExist = true;
                    break;
				}
			}
            
            if (bExist)
            {
                UpdateTroopIn();
            }
		}
	}

    public virtual void SetDeckInfoGui(NTroopsNo troopNo, byte deck_slot_pos = 0)
    {
		if(m_CampDeckList == null)
		{
			Debug.Log("SetDeckInfoGui::troopIdxs() - m_CampDeckList is null");
			return;
		}
		
    	if ( troopNo == NTroopsNo.TroopsNo_None ) 
			troopNo = NTroopsNo.TroopsNo_1;
		
		if ( troopNo > NTroopsNo.TroopsNo_3 ) 
		{
			Debug.Log("SetDeckInfoGui::troopIdxs(" + troopNo + ") over limit.");
			return;
		}

        GameObject deckInfoGui = null;

        // Only the first camp deck object is filled, and only while it is active.
        if (m_CampDeckList.Length > 0)
            deckInfoGui = m_CampDeckList[0];

        NCardInstance[] DeckCardInstArray = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(GetTroopType(), NCardTroopInven.sm_Instance.SelectedTroopsNo);
        
		if(DeckCardInstArray == null)
			return;

        if (deckInfoGui != null && deckInfoGui.activeSelf)
        {
            NUpdateCardInstInfo[] cardInstInfoList = deckInfoGui.GetComponentsInChildren<NUpdateCardInstInfo>();
            
            // 인벤토리 세팅.
            foreach (NUpdateCardInstInfo info in cardInstInfoList)
            {
                if (info == null)
                    continue;

                // Every slot is reset before cards are placed, so slots left empty by the new deck
                // do not keep old cards.
                info.InitCardInfo();
            }

            // 카드 편성
            foreach (NCardInstance cardInst in DeckCardInstArray)
            {
                if (cardInst == null)
                    continue;
                
                // Each card goes to the widget at its deck slot minus one; slot 3 fills the third
                // widget, and indices past the widget count are skipped.
                int idx = Mathf.Clamp(cardInst.GetDeckSlotPos(GetTroopType())-1, 0, cardInst.GetDeckSlotPos(GetTroopType()));
                
                if (idx < cardInstInfoList.Length && cardInstInfoList[idx] != null)
                    cardInstInfoList[idx].Card_Inst = cardInst;
            }
        }
    }

    public void OnToggle_TroopEdit()
    {
        if (m_tgTroopEdit != null && NRtHeroManager.sm_RtInstance != null)
            NRtHeroManager.sm_RtInstance.SetDeckEditMode(m_tgTroopEdit.value);
    }

    public NHeroTroopInGui FindHeroTroopInGui(int slot)
    {
        foreach (GameObject go in m_TroopInGuiList)
        {
            if (go == null)
                continue;

            NHeroTroopInGui Gui = go.GetComponent<NHeroTroopInGui>();
            if (Gui != null && Gui.DeckSlot == slot)
                return Gui;
        }

        return null;
    }

    public void UpdateTroop()
    {
        // Re-applies the currently selected troop number, refreshing the slots, the world spawns
        // and the other screens.
        if (NCardTroopInven.sm_Instance)
            UpdateChangeTroopNo(NCardTroopInven.sm_Instance.SelectedTroopsNo);
    }

}
