/*
 * Plays the reveal of a lottery reward over a blanked screen. Start hides the boxes, the reward
 * view and the close button. ShowItemBox then runs a coroutine that saves and clears the main
 * camera settings and hides the sibling GUI objects. After a wait it shows a gold or silver box
 * depending on the grade of the first tried shop item, waits again, and finally shows the item and
 * the close button. Closing re-enables the siblings and restores the saved camera settings.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class NPanelLotteryItemDirectionDlg : NGuiBase
{
    public static NPanelLotteryItemDirectionDlg sm_Instance;

    public GameObject m_GoldTreasureBox;
    public GameObject m_SilverTreasureBox;
    public NUpdateItemInfo m_RewardItemGui;
    public GameObject m_CloseButton;

    /// <summary>
    /// Culling mask and background colour captured at the start of the reveal and put back by
    /// OnClick_Close.
    /// </summary>
    private int m_CullingMask;
    private Color m_BackColor = Color.black;

    public float m_FadeOrderGuiTime = 0.3f;
    public float m_ItemIntroWaitTime = 1.0f;

    //####################################################################
    private void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        Init();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    //####################################################################

    private void Init()
    {
        if (m_GoldTreasureBox != null)
        {
            m_GoldTreasureBox.SetActive(false);
        }

        if (m_SilverTreasureBox != null)
        {
            m_SilverTreasureBox.SetActive(false);
        }

        if (m_RewardItemGui != null)
        {
            m_RewardItemGui.gameObject.SetActive(false);
        }
        if (m_CloseButton != null)
        {
            m_CloseButton.SetActive(false);
        }
    }

    public void ShowItemBox(float waitTime)
    {
        StartCoroutine( TreasureBoxOpenDiret(waitTime));
    }

    //보상으로 받은 아이템 정보를 보여준다.
    private IEnumerator TreasureBoxOpenDiret(float waitTime)
    {
        m_CullingMask = Camera.main.cullingMask;
        m_BackColor = Camera.main.backgroundColor;
        // A culling mask of 0 makes the main camera draw no layers, leaving only its black
        // background.
        Camera.main.cullingMask = 0;
        Camera.main.backgroundColor = Color.black;

        FadeOrderGui(true);
        
        if (waitTime > 0f)
        {
            yield return new WaitForSeconds(waitTime);
        }

        bool bIsGoldTreasureBox = false;

        NItemInstance find = null;

        if (NShopInven.sm_Instance.m_TryShopItems.Count> 0
            && NShopInven.sm_Instance.m_TryShopItems[0] != null
            && NShopInven.sm_Instance.m_TryShopItems[0].ItemData != null)
        {
            // A grade above 1 selects the gold box, so grade 2 shows gold and grade 1 shows
            // silver; with no tried item, find stays null and the silver box is shown.
            bIsGoldTreasureBox = NShopInven.sm_Instance.m_TryShopItems[0].ItemData.m_ItemGrade > 1 ? true : false;
            find = NShopInven.sm_Instance.m_TryShopItems[0];
        }

        if (m_GoldTreasureBox != null)
        {
            m_GoldTreasureBox.SetActive(bIsGoldTreasureBox);
        }

        if (m_SilverTreasureBox != null)
        {
            m_SilverTreasureBox.SetActive(!bIsGoldTreasureBox);
        }

        yield return new WaitForSeconds(m_ItemIntroWaitTime);

        if (m_RewardItemGui != null)
        {
            m_RewardItemGui.gameObject.SetActive(true);
            m_RewardItemGui.Item_Inst = find;
        }
        if (m_CloseButton != null)
        {
            m_CloseButton.SetActive(true);
        }
    }

    //출력 GUI를 날린다. -> 배경으로만 사용하니 불필요한 코스트는 줄인다.
    private void FadeOrderGui(bool fade)
    {
        // Works on the parent's children, so this object must have a parent; every sibling except
        // this one is set to !fade, whatever its earlier state.
        int childCount = transform.parent.GetChildCount();

        for (int i = 0; i < childCount; i++)
        {
            Transform child = transform.parent.GetChild(i);
            if (child == null || child == transform)
                continue;

            child.gameObject.SetActive(!fade);
        }
    }

    public override void OnNotify_Close()
    {
        FadeOrderGui(false);

        base.OnNotify_Close();
    }

    public override void OnClick_Close()
    {
        base.OnClick_Close();
        Camera.main.cullingMask = m_CullingMask;
        Camera.main.backgroundColor = m_BackColor;
    }
}
