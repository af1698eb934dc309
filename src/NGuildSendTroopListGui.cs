/*
 * Scroll-view list of the troops sent to the guild, exposed through sm_Instance while it exists.
 * One overload rebuilds every row from the guild inventory's SendTroops; the other refreshes only
 * the rows whose card matches a card_seq.
 */
using UnityEngine;

public class NGuildSendTroopListGui : NAddScrollViewItem
{
    public static NGuildSendTroopListGui sm_Instance = null;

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

    /// <summary>
    /// Scans every grid child and restarts the update coroutine only on rows showing the given
    /// card; other rows are left untouched.
    /// </summary>
    public void UpdateGuildSendTroopListGui(ulong card_seq)
    {
        if (mGrid !=  null)
        {
            for (int i = 0; i < mGrid.transform.childCount; i++)
            {
                Transform tObj = mGrid.transform.GetChild(i);
                if (tObj != null)
                {
                    NUpdateCardInstInfo tItem = tObj.GetComponent<NUpdateCardInstInfo>();
                    if(tItem.Card_Inst != null && tItem.Card_Inst.Card_Seq == card_seq)
                        tItem.StartUpdateByCardInstCo();
                }
            }
        }
    }

    public void UpdateGuildSendTroopListGui()
    {
        // Existing rows are deactivated first, so a missing inventory or troop list leaves the
        // list empty.
        UnActiveChild();

        NCardInstance[] tSendTroopList = null;
        if(NGuildInven.sm_Instance != null)
            tSendTroopList = NGuildInven.sm_Instance.SendTroops;
        

        if (tSendTroopList == null)
            return;

        if (mGrid != null && tSendTroopList != null)
        {
            foreach (var item in tSendTroopList)
            {
                GameObject tAddObj = AddItemSelf();
                if (tAddObj == null)
                    continue;

                NUpdateCardInstInfo tAddGui = tAddObj.GetComponent<NUpdateCardInstInfo>();
                if (tAddGui == null)
                {
                    // A spawned row without the card info component is destroyed rather than left
                    // blank in the grid.
                    Destroy(tAddObj);
                    continue;
                }

                tAddGui.Card_Inst = item;
            }

            mGrid.Reposition();
        }
        // The scroll position is reset after rebuilding so the view starts at the top of the new
        // rows.
        if (mScrollView != null)
            mScrollView.ResetPosition();
    }
}
