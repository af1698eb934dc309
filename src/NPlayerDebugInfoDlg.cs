/*
 * A dialog that, once a player is assigned, copies the name from that player's card instance into
 * its name label every frame. The close handler destroys the dialog's game object, which also ends
 * the per-frame refresh.
 */
using UnityEngine;

public class NPlayerDebugInfoDlg : MonoBehaviour
{
    public NPlayer Player
    {
        get
        {
            return m_Player;
        }
        set
        {
            m_Player = value;
        }
    }

    private void Start()
    {
    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    private void Update()
    {
        UpdateNPlayerDebugInfoDlg();
    }

    private void UpdateNPlayerDebugInfoDlg()
    {
        // Update runs before Player is set, so nothing is shown until a player is assigned.
        if (m_Player == null)
        {
            return;
        }
        // Unity's object truth test skips a label that is unassigned in the inspector or already
        // destroyed.
        if (m_txName)
        {
            m_txName.text = m_Player.CardInst.GetCardName();
        }
    }

    private NPlayer m_Player;
    public UILabel m_txName;
    public UILabel m_txLevel;
    public UILabel m_txEnhance;
    public UILabel m_txHp;
    public UILabel m_txMana;
    public UILabel m_txStr;
    public UILabel m_txAgi;
    public UILabel m_txInt;
    public UILabel m_txSta;
    public UILabel m_txTotalDamage;
    public UILabel m_txTotalArmor;
    public UILabel m_txArmorPass;
    public UILabel m_txDecArmor;
    public UILabel m_txResistPass;
    public UILabel m_txDecResist;
    public UILabel m_txSpeed;
    public UILabel m_txAttSpeed;
}
