/*
 * Base for the hero scene's root GUI. It exposes itself through sm_Instance between Awake and
 * OnDestroy and holds the detail mode as a read-only property. Button handlers mostly forward to
 * NHeroManager.sm_Instance to open dialogs or change scenes. Virtual hooks are no-ops here and
 * return false or do nothing until a subclass overrides them.
 */
using UnityEngine;

public class NSceneHeroRootGui : NSceneRootGuiBase
{
    public static NSceneHeroRootGui sm_Instance;

    public GameObject m_HeroCampPrefab = null;
	public GameObject m_HeroSellRewardGui = null;

    public GameObject m_DetailModeCollider = null;

    public UILabel m_HeroCampType = null;
    public UILabel m_HeroCampLevel = null;

    public GameObject m_FrameObj = null;

    public UIWidget m_WgCamCenter = null;
    public enum NHeroDetailMode
    {
        None,
        Deck,
        Detail,
    }

    /// <summary>
    /// Only this class and subclasses can change the mode; nothing here does, so it stays None
    /// unless a subclass sets it.
    /// </summary>
    protected NHeroDetailMode m_HeroDetailMode = NHeroDetailMode.None;

    public NHeroDetailMode HeroDetailMode
    {
        get { return m_HeroDetailMode; }
    }

    protected override void Awake() 
    {
        base.Awake();
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    public virtual void OpenDeckEditdlg() {}

    public virtual void SetHeroDetailMode(NHeroDetailMode openDetailMode, bool heroInven = true, bool twoToggle = false) { }

    public virtual void SetHeroDetailMode_Detail() {}

    public void ChangeToLobby()
    {
        if(NHeroManager.sm_Instance != null)
            NHeroManager.sm_Instance.ChangeToPreStage();
    }

    public void ChangeToItem()
    {
        if (NHeroManager.sm_Instance)
            NHeroManager.sm_Instance.ChangeToItem();
    }

    public void OnClick_Recommend()
    {
        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_ComingSoon"));
    }

    public void OnClick_OpenCampSelectDlg()
    {
        if (NHeroManager.sm_Instance != null && m_HeroCampPrefab != null)
        {
            NHeroManager.sm_Instance.PushDialog(m_HeroCampPrefab);
        }
    }

    public void OnClick_GameView()
    {
        NSession.sm_Session.m_SelectCardLevel = -1;
        
		if (NHeroManager.sm_Instance)
            NHeroManager.sm_Instance.ChangeToGameView();
	}

    public void OnClick_GameView_troop()
    {
        // Switching to game view needs at least one base-troop card with card data in the selected
        // troop. Detail mode is let through even without one, resetting only the selected level.
        // In any other case a message is shown and the view does not change.
        bool slotExist = false;

        NCardInstance[] deckList = null;

        if (NSession.sm_Session != null)
        {
            int troopsNo = (int)NCardTroopInven.sm_Instance.SelectedTroopsNo;

            deckList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, (NTroopsNo)troopsNo);

            if (deckList != null)
            {
                foreach (var deck in deckList)
                {
                    if (deck != null && deck.m_CardData != null)
                    {
                        slotExist = true;
                        break;
                    }
                }
            }
        }

        if (slotExist)
        {
            // With a filled slot, both the selected card index and the selected level are reset to
            // -1 before the switch.
            NSession.sm_Session.m_SelectCardDataIndex = -1;
            NSession.sm_Session.m_SelectCardLevel = -1;
        }
        else if(HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
        {
            NSession.sm_Session.m_SelectCardLevel = -1;
        }
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NoHeroPlace"));
            return;
        }

        if (NHeroManager.sm_Instance)
            NHeroManager.sm_Instance.ChangeToGameView();
    }

	/// <summary>
	/// Pushes the sell reward dialog and passes it the gold before and after the sale; nothing
	/// happens if the manager or prefab is missing.
	/// </summary>
	public void OpenSellRewardGui(long oldGold, long newGold)
	{
		if (NHeroManager.sm_Instance != null && m_HeroSellRewardGui != null)
		{	
			GameObject guiObj = NHeroManager.sm_Instance.PushDialog(m_HeroSellRewardGui);

			if (guiObj != null)
			{
				NSellRewardGui dialog = guiObj.GetComponent<NSellRewardGui>();

				if (dialog != null)
				{
					dialog.UpdateSellItemResult(oldGold, newGold);
				}
			}
		}
	}
    public virtual void BuildDetailGui() { }

    public virtual void UpdateGui() {}

    public virtual void ToggleAbility() { }

    public virtual void OpenItemInven() { }

    public virtual void UpdateUnLockGui() { }

    public virtual void UpdateCampType() { }

    /// <summary>
    /// Defaults to false, so the base class never reports the inventory as open.
    /// </summary>
    public virtual bool CheckOpenInven() { return false; }

    public virtual void HeroLock( bool show = true, NCardInstance cardInst = null ) {}
}
