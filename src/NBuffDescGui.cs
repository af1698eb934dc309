/*
 * Fills a buff description popup with the caster's card name and the buff type's description,
 * refreshing whenever BuffInst is assigned.
 */
using UnityEngine;

public class NBuffDescGui : MonoBehaviour {
    public UILabel m_TxOwner;
    public UILabel m_TxBuffDesc;

    protected NBuffInstance m_BuffInst;

    public NBuffInstance BuffInst
    {
        set 
        {
            m_BuffInst = value;
            UpdateBuffDescGui();
        }
        get
        {
            return m_BuffInst;
        }
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    private void UpdateBuffDescGui()
    {
        // Both labels are cleared first, so a null buff, or a buff without a caster, leaves
        // nothing stale from an earlier buff.
        if (m_TxOwner != null)
        {
            m_TxOwner.text = string.Empty;
        }

        if (m_TxBuffDesc != null)
        {
            m_TxBuffDesc.text = string.Empty;
        }

        if (m_BuffInst == null)
        {
            return;
        }

        if (m_TxOwner != null)
        {
            NPlayer Owner = m_BuffInst.CastPlayer;
            if (Owner != null)
            {
                m_TxOwner.text = Owner.CardInst.CardData.GetCardNameNS();
            }
        }

        if (m_TxBuffDesc != null)
        {
            m_TxBuffDesc.text = m_BuffInst.BuffData.m_BuffTypeData.GetBuffTypeDescNS();
        }
    }
}
