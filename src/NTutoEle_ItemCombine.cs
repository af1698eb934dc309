
/*
 * Walks the player through opening one item-combine recipe, chosen by m_ItemCombineId, on the
 * item-make screen. Element 0 selects the first category and sorts the list. Element 1 finds the
 * recipe entry, dresses the next button as a copy of it and keeps the button over it; clicking the
 * button then calls the real entry's OnClick_Show. Elements 2 and 3 do nothing here, and element 4
 * grants the reward or requests the clear. Finishing the tutorial returns the item-make manager to
 * the previous stage.
 */
using UnityEngine;

public class NTutoEle_ItemCombine : NTutoElementGui
{
    /// <summary>
    /// Id passed to FindItemCombineObject to locate the recipe entry at element 1.
    /// </summary>
    public int m_ItemCombineId;

    /// <summary>
    /// Combine object on m_BtnNextObj itself, used only to display the same recipe data.
    /// </summary>
    private NItemCombineObject m_BtnCombineObjectGui;
    /// <summary>
    /// The real recipe entry in the list. Positioning and the click both depend on it, so both do
    /// nothing if the lookup failed.
    /// </summary>
    private NItemCombineObject m_ItemCombineObjectGui;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        switch (m_TutoStepGui.TutoElementIndex)
        {
            case 0:
                break;
            case 1:
                if (m_BtnNextObj != null && m_ItemCombineObjectGui != null)
                {
                    m_BtnNextObj.transform.position = m_ItemCombineObjectGui.transform.position;
                }
                break;
        }
    }

    public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
    {
        base.BeginTutoElement(prentTutoStepGui);

        switch (m_TutoStepGui.TutoElementIndex)
        {
            case 0:
                if (NSceneItemMakeRootGuiV3.sm_Instance != null)
                {
                    // Toggle 0 is switched on only when the array exists, is non-empty and its
                    // first slot is set.
                    if (NSceneItemMakeRootGuiV3.sm_Instance.m_tgCategory != null && NSceneItemMakeRootGuiV3.sm_Instance.m_tgCategory.Length > 0)
                    {
                        if (NSceneItemMakeRootGuiV3.sm_Instance.m_tgCategory[0] != null)
                        {
                            NSceneItemMakeRootGuiV3.sm_Instance.m_tgCategory[0].value = true;
                        }
                    }

                    // 등급순으로 정렬
                    NSceneItemMakeRootGuiV3.sm_Instance.SetSortAbility(MakeItemSort.Grade);
                }
                break;
            case 1:
                if (NSceneItemMakeRootGuiV3.sm_Instance != null)
                {
                    // Looked up once, when element 1 begins, after element 0 has already changed
                    // the category and the sort order.
                    m_ItemCombineObjectGui = NSceneItemMakeRootGuiV3.sm_Instance.FindItemCombineObject(m_ItemCombineId);
                    if (m_ItemCombineObjectGui != null)
                    {
                        if (m_BtnNextObj != null)
                        {
                            m_BtnCombineObjectGui = m_BtnNextObj.GetComponent<NItemCombineObject>();
                            // Draws the same combine_data on the button, so the overlay looks like
                            // the entry beneath it.
                            m_BtnCombineObjectGui.UpdateGui(m_ItemCombineObjectGui.combine_data, false);
                        }
                    }
                }
                break;
        }
    }

    public override void EndTutoElement()
    {
        base.EndTutoElement();
    }

    public override void OnFinishTutorial()
    {
        if (NItemMakeManager.sm_Instance != null)
        {
            NItemMakeManager.sm_Instance.ChangeToPreSceneStage();
        }
    }

    public override void OnFinishTalk()
    {
    }

    public override bool DoNextTutoElement()
    {
        switch (m_TutoStepGui.TutoElementIndex)
        {
            case 0:
                break;
            case 1:
                if (m_ItemCombineObjectGui != null)
                {
                    // Clicks the real entry rather than the overlay copy, so the screen reacts as
                    // if the player had tapped the recipe.
                    m_ItemCombineObjectGui.OnClick_Show();
                }
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                // 보상이 존재 할 경우 보상 처리
                if (NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null)
                    NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
                else
                {
                    // 보상이 존재 하지 않을 경우 튜토리얼 강제 클리어 처리
                    // Index가 0이 아닐 경우.
                    int reqTutorial = NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
                    if (reqTutorial != 0)
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(reqTutorial));
                }
                break;
        }

        return true;
    }
}
