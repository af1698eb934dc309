/*
 * Draws a guild emblem as stacked UISprite layers, with layer 0 as the frame and layer 1 as the
 * symbol, as the GuildMark enum numbers them. Each overload ends in InitGuildMark(string[]), which
 * hides every layer and then shows the ones given a non-empty sprite name, except the overload
 * that takes an index, which sets that one layer. A click passes the first visible layer's index
 * and sprite to the mark-selection panel if one is open, or else to the guild creation dialog.
 */
using UnityEngine;


public class NGuildMark : MonoBehaviour {

    public UISprite[] m_GuildMarkLayerList = null;
    public enum GuildMark { GuildFrame = 0, GuildSymbol = 1 }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void InitGuildMark()
    {
        if (m_GuildMarkLayerList == null)
            return;

        foreach (UISprite sprite in m_GuildMarkLayerList)
        {
            if (sprite != null)
            {
                sprite.gameObject.SetActive(false);
            }
        }
    }
    
    
    /// <summary>
    /// Turns mark ids into sprite names: id 0 is looked up as a frame and id 1 as a symbol. Entries
    /// past index 1 stay null and are hidden. For example, [3,7] gives the frame name for 3 and the
    /// symbol name for 7.
    /// </summary>
    public void InitGuildMark(int[] layerList)
    {
        if (layerList == null)
        {
            InitGuildMark();
            return;
        }

        // Without the inventory no names can be looked up, and the layers are left as they were.
        if (NGuildInven.sm_Instance == null)
            return;

        string[] spriteNames = new string[layerList.Length];

        for (int i = 0; i < layerList.Length; ++i)
        {
            if (i == 0) 
            {
                spriteNames[i] = NGuildInven.sm_Instance.GetGuildMarkFrame(layerList[i]);
            }
            if (i == 1) 
            {
                spriteNames[i] = NGuildInven.sm_Instance.GetGuildMarkSymbol(layerList[i]);
            }
        }

        InitGuildMark(spriteNames);
    }

	/// <summary>
	/// Copies sprite names from another set of layers, for example another emblem. Null layers
	/// leave a null name, so that layer is hidden.
	/// </summary>
	public void InitGuildMark(UISprite[] guildMarkLayerList)
	{
		if (guildMarkLayerList == null)
		{
			InitGuildMark();
			return;
		}
		
		string[] spriteNames = new string[guildMarkLayerList.Length];
		
		for (int i = 0; i < guildMarkLayerList.Length; ++i)
		{
			if(guildMarkLayerList[i] == null)
				continue;
			
			spriteNames[i] = guildMarkLayerList[i].spriteName;
		}
		
		InitGuildMark(spriteNames);
	}

    public void InitGuildMark(string layerName)
    {
        string[] layerList = new string[1];
        layerList[0] = layerName;

        InitGuildMark(layerList);
    }

    /// <summary>
    /// Hiding every layer first means layers from a previous emblem don't stay visible when the new
    /// list is shorter or has gaps.
    /// </summary>
    public void InitGuildMark(string[] layerList)
    {
        if (m_GuildMarkLayerList == null)
            return;

        foreach (UISprite sprite in m_GuildMarkLayerList)
        {
            if (sprite != null)
            {
                sprite.gameObject.SetActive(false);
            }
        }

        if (layerList == null)
            return;

        for (int i = 0; i < layerList.Length; ++i)
        {
            // Names beyond the number of layers are ignored.
            if (i < m_GuildMarkLayerList.Length)
            {
                if (layerList[i] != null && !string.IsNullOrEmpty(layerList[i]))
                {
                    m_GuildMarkLayerList[i].gameObject.SetActive(true);
                    m_GuildMarkLayerList[i].spriteName = layerList[i];
                }
            }
        }
    }

    /// <summary>
    /// Shows just the one layer at idx and hides all the others. An idx past the end leaves
    /// everything hidden.
    /// </summary>
    public void InitGuildMark(int idx, string layerName)
    {
        if (m_GuildMarkLayerList == null)
            return;

        foreach (UISprite sprite in m_GuildMarkLayerList)
        {
            if (sprite != null)
            {
                sprite.gameObject.SetActive(false);
            }
        }

        if (idx < m_GuildMarkLayerList.Length)
        {
            if (layerName != null && !string.IsNullOrEmpty(layerName))
            {
                m_GuildMarkLayerList[idx].gameObject.SetActive(true);
                m_GuildMarkLayerList[idx].spriteName = layerName;
            }
        }
    }

    public void OnClick_Click()
    {
        if (NPanelGuildCreateDlg.sm_Instance != null)
        {
            // Nothing happens unless the creation dialog exists. The break after the first visible
            // layer means one click sends one notification.
            for (int i = 0; i < m_GuildMarkLayerList.Length; ++i)
            {
                if (m_GuildMarkLayerList[i] == null || !m_GuildMarkLayerList[i].isActiveAndEnabled)
                    continue;

                if (NPanelGuildMarkSelectGui.sm_Instance != null)
                {
                    NPanelGuildMarkSelectGui.sm_Instance.OnNotify_SelectGuildMark(i, m_GuildMarkLayerList[i].spriteName);
                }
                else if (NPanelGuildCreateDlg.sm_Instance != null)
                {
                    NPanelGuildCreateDlg.sm_Instance.OnNotify_SelectGuildMark(i, m_GuildMarkLayerList[i].spriteName);
                }

                break;
            }
        }
        
    }
}
