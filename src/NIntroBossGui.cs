/*
 * Panel label for a boss intro. On spawn it shows the given player's card name; on a text refresh
 * it finds the Special-class player and shows that card name followed by the localized boss label.
 */
using UnityEngine;

public class NIntroBossGui : NPanelGuiBase
{
    public      UILabel     m_CardName = null;
    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public override void OnSpawnGui(NPlayer nPlayer, float duration, float smoothDestroyTime)
    {
        if (nPlayer == null)
            return;
            
        if (m_CardName != null && nPlayer.CardInst != null && nPlayer.CardInst.CardData != null)
        {
            m_CardName.text = nPlayer.CardInst.CardData.GetCardNameNS();
        }
    }
    
    public override void UpdatePanelGuiText()
    {
        // Cleared first, so the label stays empty when there is no game manager or no
        // Special-class player.
        if (m_CardName != null)
            m_CardName.text = string.Empty;
        if (NGameManager.sm_GameManager == null)
            return;

        NPlayer nPlayer = NGameManager.sm_GameManager.GetPlayerByClass(CardClassType.Special);
        if (nPlayer != null)
        {
            m_CardName.text = nPlayer.CardInst.GetCardName() + " - " + NUtil.Localize("ID_BOSS");
        }
    }
}
