/*
 * Keeps the deck slot given to InitTroopIn and, on click, runs the session's guild troop-in
 * coroutine for that slot on this component; before InitTroopIn it sends slot 0.
 */
using UnityEngine;

public class NGuildTroopInGui : MonoBehaviour
{
    //----------------------------------------------------------------------
    private byte m_DeckSlot = 0;

    //----------------------------------------------------------------------
    void Start()
    {
    }

    void Update()
    {
    }
    
    //----------------------------------------------------------------------
    public void InitTroopIn(byte deckSlot)
    {
        m_DeckSlot = deckSlot;
    }

    public void OnClick_GuildTroopIn()
    {
        if( NSession.sm_Session != null)
            StartCoroutine(NSession.sm_Session.Process_GuildTroopIn(m_DeckSlot));
    }
    
}
