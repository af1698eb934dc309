/*
 * Records the shown item's index in the session and switches to the item-combine stage.
 */
using UnityEngine;

public class NItemMakeInfoGui : NGuiBase
{
    public NUpdateItemInfo m_UpdateItemInfo = null;

    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {

    }

    /// <summary>
    /// The stage changes even when no item is shown; only the recorded index is skipped.
    /// </summary>
    public void OnClick_ChangeItemCombineStage()
    {
        if (NSession.sm_Session && m_UpdateItemInfo != null && m_UpdateItemInfo.Item_Data != null)
        {
            NSession.sm_Session.SetTryItemDetailGuid(string.Empty, m_UpdateItemInfo.Item_Data.m_ItemIndex);
        }
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemCombine;
        NManagerBase.sm_BaseInstance.LoadToSceneStage();
    }
}
