/*
 * On spawn, shows the player's card name, but only when the label, card instance and card data all
 * exist; otherwise the label is left unchanged.
 */
using UnityEngine;

public class NIntroEpicGui : NGuiBase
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
            
        if (m_CardName != null  && nPlayer.CardInst != null && nPlayer.CardInst.CardData != null)
        {
            m_CardName.text = nPlayer.CardInst.CardData.GetCardNameNS();
        }
    }
}
