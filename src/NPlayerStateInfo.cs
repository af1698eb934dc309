/*
 * Holds one player's battle state: death flag, deck slot, vital gauge, what spawns on death,
 * accumulated damage and healing totals, and a distance key. The static comparers sort lists by
 * m_SortDist. The two show methods keep the player object or model in step with its vital gauge.
 */
using UnityEngine;

public class NPlayerStateInfo
{
    public enum NDeathSpawnType
    {
        None = 0,
        Gold,
        HighCard,
        NorCard,
        HighItem,
        NorItem,
    }

    public bool m_Death = false;
    public NPlayer m_Player = null;
    public int m_DeckSlot = 0;
    public NVitalGauge m_VitalGauge = null;
    public NDeathSpawnType m_DeathSpawnType = NDeathSpawnType.None;
    public GameObject m_DeathSpawnPrefab = null;

    public int m_AttAd = 0;
    public int m_AttAp = 0;
    public int m_OnHit = 0;
    public int m_Heal = 0;

    public float m_SortDist = 0.0f;

    /// <summary>
    /// Ascending order puts the smaller m_SortDist first, so distances 3, 1, 2 sort to 1, 2, 3;
    /// SortDescending reverses that.
    /// </summary>
    public static int SortAscending(NPlayerStateInfo a, NPlayerStateInfo b)
    {
        if (a.m_SortDist > b.m_SortDist)
        {
            return 1;
        }
        else if (a.m_SortDist < b.m_SortDist)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    public static int SortDescending(NPlayerStateInfo a, NPlayerStateInfo b)
    {
        if (a.m_SortDist < b.m_SortDist)
        {
            return 1;
        }
        else if (a.m_SortDist > b.m_SortDist)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    public void SetObjActivePlayer(bool active)
    {
        // Unlike ShowPlayerModel, this reads m_Player without a null check, so m_Player must be
        // set before calling.
        if (m_Player.gameObject.activeSelf != active)
        {
            m_Player.gameObject.SetActive(active);
        }

        // The gauge is changed only while the player is in the Appear state and its current state
        // differs from the request. It turns on only when the game GUI is shown, which counts as
        // shown when no root GUI exists.
        if (m_Player.m_PlayerState == NPlayerState.Appear && m_VitalGauge != null && m_VitalGauge.gameObject.activeSelf != active)
        {
            bool bShowGameGui = true;
            if (NSceneGameRootGui.sm_Instance != null)
            {
                bShowGameGui = NSceneGameRootGui.sm_Instance.ShowGameGui;
            }

            if (bShowGameGui && active)
            {
                m_VitalGauge.gameObject.SetActive(true);
            }
            else
            {
                m_VitalGauge.gameObject.SetActive(false);
            }
        }
    }

	public void ShowPlayerModel(bool show)
	{
		if (m_Player == null)
		{
			return;
		}

        // Here the object stays active, and only rendering and the buff display change.
        m_Player.SetRenderModel(show);

        if (m_Player.m_Ability != null)
        {
            m_Player.m_Ability.ShowBuff(show);
        }

        if (m_Player.m_PlayerState == NPlayerState.Appear && m_VitalGauge != null && m_VitalGauge.gameObject.activeSelf != show)
        {
            bool bShowGameGui = true;
            if (NSceneGameRootGui.sm_Instance != null)
            {
                bShowGameGui = NSceneGameRootGui.sm_Instance.ShowGameGui;
            }

            if (bShowGameGui && show)
            {
                m_VitalGauge.gameObject.SetActive(true);
            }
            else
            {
                m_VitalGauge.gameObject.SetActive(false);
            }
        }
	}
}
