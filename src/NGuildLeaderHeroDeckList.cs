/*
 * Keeps a static handle to the one live instance of a leader-hero deck panel, set in Awake and
 * cleared in OnDestroy, and empties its grid of card objects when an update is requested. The
 * update returns right after clearing if the grid or the card prefab is unassigned.
 */
using UnityEngine;

public class NGuildLeaderHeroDeckList : NGuiBase
{
    public static NGuildLeaderHeroDeckList sm_Instance = null;
    public UIGrid m_LeaderHeroDeckGrid = null;
    public GameObject m_CardInstPreFab = null;

    private void Awake()
    {
        sm_Instance = this;
    }
	protected override void Start () 
	{
        base.Start();
	}

    protected override void OnDestroy()
    {
        sm_Instance = null;
    }

    private void ClearLeaderHeroDeckGrid()
    {
        if (m_LeaderHeroDeckGrid == null)
            return;

        // Destroy only takes effect at the end of the frame, so childCount stays the same during
        // this loop and indexing by i reaches every child.
        for (int i = 0; i < m_LeaderHeroDeckGrid.transform.childCount; ++i)
        {
            GameObject obj = m_LeaderHeroDeckGrid.transform.GetChild(i).gameObject;
            Destroy(obj);
        }

        // Detaching removes the children from the grid at once, since the destroyed objects would
        // otherwise still be counted as children until the frame ends.
        m_LeaderHeroDeckGrid.transform.DetachChildren();
    }

    public void UpdateGuildLeaderHeroDeckList()
    {
        ClearLeaderHeroDeckGrid();

        if (m_LeaderHeroDeckGrid == null)
            return;
        if (m_CardInstPreFab == null)
            return;


    }


}
