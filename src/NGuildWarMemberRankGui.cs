/*
 * Rebuilds a scroll list with one rank row per war member. Old rows are deactivated, then a row is
 * added from the child prefab for each member and given its data, and rows carrying that script
 * are kept in m_RankInfo. A null list only empties m_RankInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGuildWarMemberRankGui : NAddScrollViewItem
{
    public List<NGuildWarRankInfoGui> m_RankInfo = new List<NGuildWarRankInfoGui> ();

    void Start()
    {

    }

    void Update()
    {

    }

    public void UpdateRankList(List<NetGuildWarMember> member_list)
    {        
        m_RankInfo.Clear ();
        if(member_list != null)
        {
            UnActiveChild();
            for(int i = 0; i < member_list.Count; i++)
            {           
                GameObject objRank = AddItem(mChildPrefab, false);
                if (objRank == null)
                    continue;

                objRank.SetActive(true);
                NGuildWarRankInfoGui script = objRank.GetComponent<NGuildWarRankInfoGui>();
                if ( script != null )
                {
                    script.MemberInfo = member_list[i];
                    m_RankInfo.Add( script );
                }
            }
        }
    }
}
