/*
 * Runs the screen for a hero seal presentation that produces an item. Start shows the direction
 * view and hides the result view, the white splash and the four caption labels. UpdateResultGui
 * waits, swaps the direction view for the splash, stores the item in m_ItemInfo and tells
 * NHeroSealPresentManager that the presentation has ended. ViewResult then shows the result view
 * and reveals the next button after a delay. It also fills the captions and lays them out in one
 * row. OnClick_ResultOk asks the manager to ChangeToHero, and the class reaches the manager
 * through its static sm_Instance while exposing its own.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class NSceneHeroSealPresentRootGui : NSceneRootGuiBase
{
    /// <summary>
    /// Points at the most recently awoken instance, and OnDestroy sets it back to null.
    /// </summary>
    public static NSceneHeroSealPresentRootGui sm_Instance = null;

    public GameObject m_UIDirection = null;
    public GameObject m_UIResult = null;
    public UIButton m_BtnNext = null;
    public NUpdateItemInfo m_ItemInfo;
    public GameObject m_UIWhiteSplash = null;

	public UILabel m_txtbegin = null;
	public UILabel m_txtbeginCardName = null;
	public UILabel m_txtend = null;
	public UILabel m_txtendItemName = null;
	
    /// <summary>
    /// Seconds before the next button appears; a value of zero or less shows it at once.
    /// </summary>
    public float m_ViewNextBtnTime = 3.0f;
    //--------------------------------------------------------------------------------
    //--------------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }
    //--------------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();

        if (m_UIDirection != null)
        {
            m_UIDirection.SetActive(true);
        }

        if (m_UIResult != null)
        {
            m_UIResult.SetActive(false);
        }

        if (m_UIWhiteSplash != null)
        {
            m_UIWhiteSplash.SetActive(false);
        }

		if (m_txtbegin != null)	
			m_txtbegin.enabled = false;

		if (m_txtbeginCardName != null)	
			m_txtbeginCardName.enabled = false;

		if (m_txtend != null)	
			m_txtend.enabled = false;

		if (m_txtendItemName != null)	
			m_txtendItemName.enabled = false;
    }
    //--------------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
    //--------------------------------------------------------------------------------
    //--------------------------------------------------------------------------------
    public IEnumerator UpdateResultGui(NItemInstance itemInst)
    {
        //긴장감을 주기 위해서 약간의 기다림
        yield return new WaitForSeconds(2.0f * Time.timeScale);

        //하얀색 플레시
        if (m_UIDirection != null)
        {
            m_UIDirection.SetActive(false);
        }

        if (m_UIWhiteSplash != null)
        {
            m_UIWhiteSplash.SetActive(true);
        }

        if (m_ItemInfo != null)
        {
            // The item is stored before SealPresentEnd is called because ViewResultCo later reads
            // m_ItemInfo.Item_Inst for the item name.
            m_ItemInfo.Item_Inst = itemInst;
        }

        if (NHeroSealPresentManager.sm_Instance != null)
        {
            //모든 연출이 끝났다고 알려준다.
            NHeroSealPresentManager.sm_Instance.SealPresentEnd();
        }
    }
    //--------------------------------------------------------------------------------
    public void ViewResult()
    {
        // The coroutine runs on this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(ViewResultCo());
    }
    //--------------------------------------------------------------------------------
    public IEnumerator ViewResultCo()
    {
        if (m_UIResult != null)
        {
            m_UIResult.SetActive(true);
        }

        if (m_ItemInfo != null)
        {
            m_ItemInfo.ReflashItem();
        }

        if (m_BtnNext != null)
        {
            m_BtnNext.gameObject.SetActive(false);
        }

        //NEXT 버튼이 언제 뜰것인가를 설정한다.
        if (m_ViewNextBtnTime > 0.0f)
        {
            // WaitForSeconds counts scaled time, so multiplying by Time.timeScale keeps this
            // delay, like the two-second pause in UpdateResultGui, near its value in real seconds
            // while timeScale is positive.
            yield return new WaitForSeconds(m_ViewNextBtnTime * Time.timeScale);
        }

        if (m_BtnNext != null)
        {
            m_BtnNext.gameObject.SetActive(true);
        }


      // The captions are filled and positioned only when all four labels are assigned.
      if( m_txtbegin != null 
	   && m_txtbeginCardName != null 
	   && m_txtend != null 
	   && m_txtendItemName != null)
      {
		m_txtbegin.enabled = true;	
		m_txtbeginCardName.enabled = true;	
		m_txtend.enabled = true;	
		m_txtendItemName.enabled = true;	

        if( NHeroSealPresentManager.sm_Instance != null &&
                NHeroSealPresentManager.sm_Instance.m_Player != null &&
                NHeroSealPresentManager.sm_Instance.m_Player.CardInst != null)
        {
            m_txtbeginCardName.text = NHeroSealPresentManager.sm_Instance.m_Player.CardInst.GetCardName();
        }
        m_txtbegin.text = NUtil.Localize("봉인메세지");

        /* 3. get item name */
        m_txtendItemName.text = m_ItemInfo.Item_Inst.GetItemName();
        m_txtend.text = NUtil.Localize("획득메세지");

        // The parent UIWidget width is the row the four labels share. Each label is centred at the
        // row's left edge plus the widths of the labels before it plus half its own width, so they
        // sit edge to edge as card name, begin text, item name, end text.
        GameObject parent = m_txtbeginCardName.transform.parent.gameObject;
        UIWidget wDigit = parent.GetComponent<UIWidget>();
        int offset = wDigit.width - m_txtbeginCardName.width;
        if (offset > 0)
        {
            // This uses integer division. For example, a row of 400 with a card name of 100 gives
            // an offset of 300 and an x of -150, so the name spans -200 to -100, flush with the
            // row's left edge. When the offset is zero or less, the name keeps its position while
            // the later labels still start from -width/2.
            float x = -(offset / 2);
            m_txtbeginCardName.transform.localPosition = new Vector3(x, 0, 0);
        }

        int txtPos = (-wDigit.width / 2) + m_txtbeginCardName.width + m_txtbegin.width / 2;
        m_txtbegin.transform.localPosition = new Vector3(txtPos, 0, 0);

        // Continuing the example with a begin width of 80 and an item width of 120: the begin text
        // sits at -200+100+40 = -60, and the item name at -200+100+80+60 = 40.
        int actionPos = (-wDigit.width / 2) + m_txtbeginCardName.width + m_txtbegin.width + m_txtendItemName.width / 2;
        m_txtendItemName.transform.localPosition = new Vector3(actionPos, 0, 0);

        int targetPos = (-wDigit.width / 2) + m_txtbeginCardName.width + m_txtbegin.width + m_txtendItemName.width + m_txtend.width / 2;
        m_txtend.transform.localPosition = new Vector3(targetPos, 0, 0);
      }
    }
    //--------------------------------------------------------------------------------
    public void OnClick_ResultOk()
    {
        if (NHeroSealPresentManager.sm_Instance != null)
        {
            // Nothing happens if no manager instance exists.
            NHeroSealPresentManager.sm_Instance.ChangeToHero();
        }
    }
    //--------------------------------------------------------------------------------
}
