/*
 * A dialog that offers to recharge one wealth type by spending another. The static Open overloads
 * push the prefab through NManagerBase, set the charge and use types and counts, and store
 * callbacks or a notice. They then call UpdateGui, which formats the message, shows the matching
 * cost sprite and reveals either a go-to-shop button or a charge button. OnClick_Ok maps the
 * charge type to a product, checks the balance for its first positive price and starts the
 * session's purchase coroutine. CallBack and CancleCallBack run what was stored, then close.
 */
using UnityEngine;

public class NWealthChargeMsgBoxGui : NGuiBase
{
    /// <summary>
    /// Assigned in Awake and set to null in OnDestroy, so with two dialogs it refers to the last
    /// one awakened, and destroying either clears it.
    /// </summary>
    public static NWealthChargeMsgBoxGui sm_Instance = null;

    public UILabel m_Caption;
    public UILabel m_TextMessage;
    public GameObject[] m_WealthSprites;
    public UILabel m_UsePrice;
    public UITable m_UseButtonTable;
    public GameObject m_GotoShopBtn;
    public GameObject m_ChargeBtn;
    
    /// <summary>
    /// Run by CallBack when set; the first Open overload stores it and the second sets it to null.
    /// </summary>
    [HideInInspector] public EventDelegate m_Callback;
    /// <summary>
    /// Run by CancleCallBack; only the first Open overload assigns it, and the second leaves
    /// whatever value the component already had.
    /// </summary>
    public EventDelegate m_CancleCallBack;
    /// <summary>
    /// Shown by CallBack only when no m_Callback is set; both Open overloads reset it to empty, and
    /// only the second fills it.
    /// </summary>
    [HideInInspector] public string m_noticeMessage;

    protected WealthType m_ChargeWealthType;
    protected WealthType m_UseWealthType;

    /// <summary>
    /// Returns false when no manager exists, the prefab fails to load or the prefab lacks this
    /// component; otherwise it configures the dialog and returns true.
    /// </summary>
    static public bool Open(string caption, string message_format, WealthType charge, uint charge_cnt, WealthType use, uint use_cnt, EventDelegate call_back, EventDelegate cancle = null)
    {
        NWealthChargeMsgBoxGui component = null;
        if (NManagerBase.sm_BaseInstance != null)
        {
            string sPath = "bundle/gui/shop/NWealthChargeMsgBoxGuiPreFab.prefab";
            if (string.IsNullOrEmpty(sPath) == true)
                return false;

            GameObject newObj = NManagerBase.sm_BaseInstance.PushDialog(sPath, GameLoad.CachingType.Mortality_LoadStep);
            if (newObj == null)
                return false;
            component = newObj.GetComponent<NWealthChargeMsgBoxGui>();
        }

        if (component == null)
            return false;

        // Types and counts must be set before UpdateGui, which reads all four to build the message
        // and buttons.
        component.ChargeWealth = charge;
        component.ChargeCount = charge_cnt;

        component.UseWealthType = use;
        component.UseCount = use_cnt;

        component.m_Callback = call_back;
        component.m_CancleCallBack = cancle;
        component.m_noticeMessage = string.Empty;

        component.UpdateGui(caption, message_format);
        return true;
    }

    static public bool Open(string caption, string message_format, WealthType charge, uint charge_cnt, WealthType use, uint use_cnt, bool showNoitce = false)
    {
        NWealthChargeMsgBoxGui component = null;
        if (NManagerBase.sm_BaseInstance != null)
        {
            string sPath = "bundle/gui/shop/NWealthChargeMsgBoxGuiPreFab.prefab";
            if (string.IsNullOrEmpty(sPath) == true)
                return false;

            GameObject newObj = NManagerBase.sm_BaseInstance.PushDialog(sPath, GameLoad.CachingType.Mortality_LoadStep);
            if (newObj == null)
                return false;
            component = newObj.GetComponent<NWealthChargeMsgBoxGui>();
        }

        if (component == null)
            return false;

        component.ChargeWealth = charge;
        component.ChargeCount = charge_cnt;

        component.UseWealthType = use;
        component.UseCount = use_cnt;

        component.m_Callback = null;
        component.m_noticeMessage = string.Empty;

        component.UpdateGui(caption, message_format);

        // The notice puts the charged wealth's localized name into the
        // "Message_AdventureGoodsCharge" format. Charge types outside this switch leave the name
        // empty, so no notice is set.
        if(showNoitce == true)
        {
            string wealthName = string.Empty;
            switch(charge)
            {
                case WealthType.Gold:
                    wealthName = NUtil.Localize("Item_NS_Gold");
                    break;
                case WealthType.Ruby:
                    wealthName = NUtil.Localize("Item_NS_Ruby");
                    break;
                case WealthType.Crystal:
                    wealthName = NUtil.Localize("Item_NS_Cristal");
                    break;
                case WealthType.Dagger:
                    wealthName = NUtil.Localize("Item_NS_Dagger");
                    break;
                case WealthType.Flag:
                    wealthName = NUtil.Localize("Item_NS_Flag");
                    break;
                case WealthType.LightKey:
                    wealthName = NUtil.Localize("Item_NS_TowerKey");
                    break;
                case WealthType.Portal:
                    wealthName = NUtil.Localize("Item_NS_Portal");
                    break;
                case WealthType.Skull:
                    wealthName = NUtil.Localize("Item_NS_Skull");
                    break;
            }

            if(wealthName.Length > 0)
                component.m_noticeMessage = string.Format(NUtil.Localize("Message_AdventureGoodsCharge"), wealthName);
        }

        return true;
    }

    /// <summary>
    /// Writable only from this class or subclasses; the setter goes through ChargeSet.
    /// </summary>
    public WealthType ChargeWealth
    {
        get { return m_ChargeWealthType; }
        protected set { ChargeSet(value); }
    }

    public uint ChargeCount { get; set; }

    public WealthType UseWealthType
    {
        get { return m_UseWealthType; }
        protected set { UseSet(value); }
    }

    public uint UseCount { get; set; }

    void Awake()
    {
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

    void ChargeSet(WealthType eType)
    {
        m_ChargeWealthType = eType;
    }

    void UseSet(WealthType eType)
    {
        m_UseWealthType = eType;
    }

    public void UpdateGui(string caption, string message_format)
    {
        if(m_Caption != null)
        {
            m_Caption.text = caption;
        }

        string sMessage = string.Empty;
        if(string.IsNullOrEmpty(message_format) == false)
        {
            // Gold and Ruby show the format unchanged. The six other listed types fill {0} with
            // UseCount and {1} with ChargeCount, each passed through NUtil.GetMoneyString, so "Pay
            // {0} for {1}" with counts 50 and 5 reads "Pay 50 for 5" before that helper's
            // formatting. Any other type, or a null or empty format, leaves the message empty.
            switch(ChargeWealth)
            {
                case WealthType.Gold:
                case WealthType.Ruby:
                    sMessage = message_format;
                    break;
                case WealthType.Crystal:
                case WealthType.Dagger:
                case WealthType.LightKey:
                case WealthType.Portal:
                case WealthType.Skull:
                case WealthType.Flag:
                    {
                        sMessage = string.Format(message_format, NUtil.GetMoneyString(UseCount.ToString()), NUtil.GetMoneyString(ChargeCount.ToString()));
                    } break;
            }
        }

        if(m_TextMessage != null)
        {
            m_TextMessage.text = sMessage;
        }

        // Called last so sprites, price and buttons match the type and counts just set.
        UpdateUseWealth();
    }

    void UpdateUseWealth()
    {
        if(m_WealthSprites == null)
            return;
        
        // The array is indexed by the enum's integer value, so only the element at that index is
        // activated and all others are hidden. m_WealthSprites must therefore follow WealthType's
        // order, and a value past the array's end hides them all.
        int iSelectIndex = (int)UseWealthType;
        for(int i = 0; i < m_WealthSprites.Length; ++i)
        {
            if (m_WealthSprites[i] == null)
                continue;
                        
            m_WealthSprites[i].SetActive(iSelectIndex == i);
        }

        if(m_UsePrice != null)
        {
            m_UsePrice.text = string.Format("x{0}", UseCount);
        }

        if(m_UseButtonTable != null)
        {
            // The table is repositioned after the sprites toggle so the layout follows whichever
            // sprite is now visible.
            m_UseButtonTable.Reposition();
        }

        // Both buttons are hidden first, then at most one is shown: the shop button for Gold and
        // Ruby, the charge button for the other six. Any other type shows neither.
        if(m_GotoShopBtn != null)
        {
            m_GotoShopBtn.SetActive(false);
        }

        if(m_ChargeBtn != null)
        {
            m_ChargeBtn.SetActive(false);
        }

        switch (ChargeWealth)
        {
            case WealthType.Gold:
            case WealthType.Ruby:
                {
                    if (m_GotoShopBtn != null)
                    {
                        m_GotoShopBtn.SetActive(true);
                    }
                } break;
            case WealthType.Crystal:
            case WealthType.Dagger:
            case WealthType.LightKey:
            case WealthType.Portal:
            case WealthType.Skull:
            case WealthType.Flag:
                {
                    if (m_ChargeBtn != null)
                    {
                        m_ChargeBtn.SetActive(true);
                    }
                } break;
        }
    }

    /// <summary>
    /// Needs a live session. Only Crystal, Dagger, LightKey and Skull map to a product, through
    /// fixed product ids passed to FindProductData; every other charge type returns without buying.
    /// </summary>
    public void OnClick_Ok()
    {
        if(NSession.sm_Session == null)
            return;

        NProductInstance inst;

        if (ChargeWealth == WealthType.Crystal)
        {
            inst = new NProductInstance(NDataManager.sm_Instance.FindProductData(10401));
        }
        else if (ChargeWealth == WealthType.Dagger)
        {
            inst = new NProductInstance(NDataManager.sm_Instance.FindProductData(10402));
        }
        else if (ChargeWealth == WealthType.LightKey)
        {
            inst = new NProductInstance(NDataManager.sm_Instance.FindProductData(10403));
        }
        else if (ChargeWealth == WealthType.Skull)
        {
            inst = new NProductInstance(NDataManager.sm_Instance.FindProductData(10404));
        }
        else
        {
            return;
        }

        // A missing product record logs an error and stops here.
        if (inst == null || inst.ProductData == null)
        {
            Debug.LogError("NWealthChargeMsgBoxGui NProductInstance is null");
            return;
        }

        string message = string.Empty;
        string notice = string.Empty;
        // Only the first positive price is checked against the balance, in the order gold, jewel,
        // honor, diamond, dragon scale. Failed gold, honor, diamond and dragon scale checks show
        // the returned notice in an OK box, and a failed jewel check returns with nothing shown
        // here. A product with no positive price skips every check and buys directly.
        if (inst.ProductData.m_GoldPrice > 0)
        {
            long total_gold = 0;
            if (!NUserInstance.CheckWealthBalance(WealthType.Gold, inst.ProductData.m_GoldPrice, out message, out notice, out total_gold))
            {
                NOkMessageBox.OpenMessageBox(this.name, notice);
                return;
            }
        }
        else if (inst.ProductData.m_JewelPrice > 0)
        {
            if (!NUserInstance.CheckWealthBalance(WealthType.Ruby, inst.ProductData.m_JewelPrice, 2) )
            {
                return;
            }
        }
        else if (inst.ProductData.m_HonorPrice > 0)
        {
            if (!NUserInstance.CheckWealthBalance(WealthType.Honor, inst.ProductData.m_HonorPrice, out message, out notice))
            {
                NOkMessageBox.OpenMessageBox(this.name, notice);
                return;
            }
        }
        else if (inst.ProductData.m_DiamondPrice > 0)
        {
            if (!NUserInstance.CheckWealthBalance(WealthType.Diamond, inst.ProductData.m_DiamondPrice, out message, out notice))
            {
                NOkMessageBox.OpenMessageBox(this.name, notice);
                return;
            }
        }
        else if (inst.ProductData.m_DragonScalePrice > 0)
        {
            if (!NUserInstance.CheckWealthBalance(WealthType.DragonScales, inst.ProductData.m_DragonScalePrice, out message, out notice))
            {
                NOkMessageBox.OpenMessageBox(this.name, notice);
                return;
            }
        }

        // The purchase coroutine runs on the session object, so its lifetime is tied to that
        // object rather than to this dialog. This handler does not close the dialog.
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopPurchase(inst, false, null, true));
    }

    /// <summary>
    /// Asks the shop to open the page for the charge type, if a shop exists, then requests the shop
    /// scene; the dialog is not closed here.
    /// </summary>
    public void OnClick_GoShop()
    {
        if(NShopInven.sm_Instance != null)
        {
            NShopInven.sm_Instance.TryWealthShopPage(ChargeWealth);
        }

        if (NManagerBase.sm_BaseInstance != null)
        {
            NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_Shop);
        }
    }

    /// <summary>
    /// A stored callback takes precedence over the notice, and either way the dialog closes
    /// afterwards. Both Open overloads leave m_noticeMessage non-null.
    /// </summary>
    public void CallBack()
    {
        if(m_Callback != null)
        {
            m_Callback.Execute();
        }
        else if(m_noticeMessage.Length > 0)
        {
            NNotice.OpenNotice(m_noticeMessage);
        }

        OnClick_Close();
    }

    /// <summary>
    /// Runs the cancel callback, if any, then closes.
    /// </summary>
    public void CancleCallBack()
    {
        if (m_CancleCallBack != null)
        {
            m_CancleCallBack.Execute();
        }

        OnClick_Close();
    }

    /// <summary>
    /// While a tutorial is playing, closing also sends the adventure manager back to the lobby
    /// before the base close runs.
    /// </summary>
    public override void OnClick_Close()
    {
        if (NTutorialManagerGui.sm_Instance && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
        {
            if (NAdventureManager.sm_Instance != null)
            {
                NAdventureManager.sm_Instance.ChangeToLobby();
            }
        }

        base.OnClick_Close();
    }
}
