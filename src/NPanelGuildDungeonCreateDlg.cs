/*
 * Fills a scroll view with one entry for every guild dungeon in the data map and then shows the
 * player's guild gold. The list is built once, from Start. Each row receives its dungeon data
 * through the GuildDungeonData property of its NGuildDungeonCreateObj component.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPanelGuildDungeonCreateDlg : NAddScrollViewItem
{
    public static NPanelGuildDungeonCreateDlg sm_Instance = null;

    public UILabel m_TxGuildGold;

    protected virtual void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        UpdateGuildDungeonCreateDlg();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    /// <summary>
    /// The rows are built before the guild check, so the dungeon list shows even when the player
    /// has no guild; only the gold label then stays unset.
    /// </summary>
    private void UpdateGuildDungeonCreateDlg()
    {
        ClearScrollView();
        Dictionary<int, NGuildDungeonData> guildDungeonDic = NDataManager.sm_Instance.GuildDungeonMap;

        foreach (KeyValuePair<int, NGuildDungeonData> item in guildDungeonDic)
        {

            NGuildDungeonData guildDungeonData = item.Value;

            GameObject guilditem = AddItemSelf();
            if (guilditem != null)
            {
                NGuildDungeonCreateObj guildDungeonObj = guilditem.GetComponent<NGuildDungeonCreateObj>();
                if (guildDungeonObj != null)
                {
                    guildDungeonObj.GuildDungeonData = guildDungeonData;
                }
            }
        }

        // Lays out the rows once, after all of them have been added.
        RePosition(false);

        NGuildInstance guildInst = null;
        if (NGuildInven.sm_Instance != null)
        {
            guildInst = NGuildInven.sm_Instance.MyGuildInst;
        }

        if (guildInst == null)
        {
            return;
        }

        if (m_TxGuildGold != null)
        {
            m_TxGuildGold.text = NUtil.GetMoneyString(guildInst.Gold.ToString());
        }
    }
}
