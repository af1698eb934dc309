/*
 * Root GUI of the hero item scene. Start asks NHeroItemManager to update the player. UpdateGui
 * then copies the hero player's card and ability into the inventory, card info and ability panels.
 * TryItemEquip replaces any open equip-select panels with a new one for the chosen item, and the
 * back and recommend buttons hand off to the manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class NSceneHeroItemRootGui : NSceneRootGuiBase {

	public static NSceneHeroItemRootGui sm_Instance = null;
	
	public NUpdateCardInstInfo  		m_NUpdateCardInstInfo;
	public NUpdateAbilityInfo   		m_NUpdateAbilityInfo;
	public NPanelItemInvenGui   		m_NPanelItemInvenGui;
	public NItemInvenGui		   		m_NItemInvenGui;
	public GameObject					m_RecommandItemPreFab;

	public List<NPanelEquipSelectGui> 	m_PanelEquipSelectGuiList = new List<NPanelEquipSelectGui>();

	protected override void Awake()
	{
		base.Awake();
		
		sm_Instance = this;
	}
	
	// Use this for initialization
	protected override void Start () {
		
		base.Start();
		
		if(NHeroItemManager.sm_Instance)
		{
			NHeroItemManager.sm_Instance.UpdatePlayer();
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void OnClick_Back()
	{
		if(NHeroItemManager.sm_Instance != null)
		{
			NHeroItemManager.sm_Instance.ChangeToPreSceneStage();
		}
	}


    public void OnClick_OpenRecommendItem()
    {
		if (m_RecommandItemPreFab != null && NHeroItemManager.sm_Instance != null)
		{
			NHeroItemManager.sm_Instance.PushDialog(m_RecommandItemPreFab);
		}
    }

	public void ClearPanelEquipSelectGuiList()
	{
		// i stays 0 because RemoveAt shrinks the list. Destroy removes the objects only at the end
		// of the frame.
		for(int i=0; i<m_PanelEquipSelectGuiList.Count;)
		{
			Destroy(m_PanelEquipSelectGuiList[i].gameObject);
			m_PanelEquipSelectGuiList.RemoveAt(i);
		}
	}
	
	public void TryItemEquip(NItemInstance itemInst)
	{
		ClearPanelEquipSelectGuiList();

        // Transform.Find with a plain name looks only at direct children. This child's inventory,
        // not m_NItemInvenGui, hosts the panel.
        Transform tf = transform.Find("NSimpleItemInvenGuiPreFab");

        if(tf == null)
        {
            Debug.Log("NSceneHeroItemRootGui::NSimpleItemInvenGuiPreFab cant find.");
			return;
        }
       
        NItemInvenGui itemInvenGui = tf.GetComponent<NItemInvenGui>();
		if(itemInvenGui != null)
        {
            NPanelEquipSelectGui panelEquipSelectGui = itemInvenGui.AddPanelEquipSelectGui(itemInst);
            if (panelEquipSelectGui != null)
			{
				// The panel gets the card shown in the card info view and a fixed 0 as its third
				// argument.
				panelEquipSelectGui.InitInfo(m_NUpdateCardInstInfo.Card_Inst, itemInst, 0);
				m_PanelEquipSelectGuiList.Add(panelEquipSelectGui);
			}
		}
	}
	
	public void UpdateGui()
	{
		NPlayer heroPlayer = null;
		
		if(NHeroItemManager.sm_Instance)
		{
			heroPlayer = NHeroItemManager.sm_Instance.m_HeroItemPlayer;
		}

		NCardInstance cardInst = null;
		NAbilityBase ability = null;
			
		// With no manager or no player, a null card and ability are pushed to all three panels.
		if (heroPlayer != null)
		{
			cardInst = heroPlayer.CardInst;
			ability = heroPlayer.m_Ability;
		}
		
		if(m_NItemInvenGui)
		{
			// The inventory takes the hero's card whenever it differs from the one already set.
			if (m_NItemInvenGui.CardInst != cardInst)
			{
				m_NItemInvenGui.CardInst = cardInst;
			}
			
			// The inventory is refreshed on every call, even when the card did not change.
			m_NItemInvenGui.ReflashItemInven();				
		}
		
		if (m_NUpdateCardInstInfo != null)
        {
            m_NUpdateCardInstInfo.Card_Inst = cardInst;
        }
        
        if (m_NUpdateAbilityInfo != null)
        {
            m_NUpdateAbilityInfo.Ability = ability;
        }
	}
}
