/*
 * Shows one player's battle statistic as a card portrait, a localized type label, a bar and a
 * number. Assigning PlayerStateInfo refreshes the whole row. The statistic type comes from the
 * open NPanelBattleStatisticDlg and falls back to Damage.
 */
using UnityEngine;

public class NBattleStatisticObjGui : MonoBehaviour
{
    public NUpdateCardInstInfo m_CardInfo;
    public UILabel m_TxStatisticType;
    public UISlider m_Slder;
    public UILabel m_TxValue;

    protected NPlayerStateInfo m_PlayerStateInfo;
    public NPlayerStateInfo PlayerStateInfo
    {
        get { return m_PlayerStateInfo; }
        set 
        { 
            m_PlayerStateInfo = value;
            UpdateBattleStatisticObjGui();
        }
    }
	// Use this for initialization
	void Start () {
	}
    
    public void UpdateBattleStatisticObjGui()
    {
        if (m_PlayerStateInfo == null)
        {
            return;
        }
        // The card widget changes only when both the widget and the player exist, so a state
        // without a player keeps the previous card.
        if (m_CardInfo != null && m_PlayerStateInfo.m_Player != null)
        {
			m_CardInfo.Card_Inst = m_PlayerStateInfo.m_Player.CardInst;
        }

        NPanelBattleStatisticDlg.NBattleStatisticType BattleStatisticType = NPanelBattleStatisticDlg.NBattleStatisticType.Damage;
        if (NPanelBattleStatisticDlg.sm_Instance != null)
        {
            BattleStatisticType = NPanelBattleStatisticDlg.sm_Instance.BattleStatisticType;
        }

        if (m_TxStatisticType != null && NPanelBattleStatisticDlg.sm_Instance != null)
        {
            // The key is built from the enum name, for example BattleStatistic_Heal, so renaming
            // an enum member changes the key that is looked up. The label is left as it is when
            // the dialog is absent.
            m_TxStatisticType.text = NUtil.Localize(string.Format("BattleStatistic_{0}", BattleStatisticType.ToString()));
        }

        if (m_Slder != null)
        {
            // Unknown types keep max 1 and value 0, which gives an empty bar. Every named type
            // reads its max from NPanelBattleStatisticDlg.sm_Instance; the Damage fallback keeps
            // max 1 when that dialog does not exist.
            int nMaxValue = 1;
            int nPlayerValue = 0;
            // The non-Damage cases can only be reached when the dialog exists, because without it
            // the type stays Damage, so sm_Instance is set whenever they run.
            switch (BattleStatisticType)
            {
                case NPanelBattleStatisticDlg.NBattleStatisticType.Damage:
                    if (NPanelBattleStatisticDlg.sm_Instance != null)
                    {
                        nMaxValue = NPanelBattleStatisticDlg.sm_Instance.GetMaxValue(NPanelBattleStatisticDlg.NBattleStatisticType.Damage);
                    }
                    // Damage sums m_AttAd and m_AttAp: 300 and 200 give 500, and against a max of
                    // 1000 the bar shows 0.5.
                    nPlayerValue = m_PlayerStateInfo.m_AttAd + m_PlayerStateInfo.m_AttAp;
                    break;
                case NPanelBattleStatisticDlg.NBattleStatisticType.Ad:
                    nMaxValue = NPanelBattleStatisticDlg.sm_Instance.GetMaxValue(NPanelBattleStatisticDlg.NBattleStatisticType.Ad);
                    nPlayerValue = m_PlayerStateInfo.m_AttAd;
                    break;
                case NPanelBattleStatisticDlg.NBattleStatisticType.Ap:
                    nMaxValue = NPanelBattleStatisticDlg.sm_Instance.GetMaxValue(NPanelBattleStatisticDlg.NBattleStatisticType.Ap);
                    nPlayerValue = m_PlayerStateInfo.m_AttAp;
                    break;
                case NPanelBattleStatisticDlg.NBattleStatisticType.OnHit:
                    nMaxValue = NPanelBattleStatisticDlg.sm_Instance.GetMaxValue(NPanelBattleStatisticDlg.NBattleStatisticType.OnHit);
                    nPlayerValue = m_PlayerStateInfo.m_OnHit;
                    break;
                case NPanelBattleStatisticDlg.NBattleStatisticType.Heal:
                    nMaxValue = NPanelBattleStatisticDlg.sm_Instance.GetMaxValue(NPanelBattleStatisticDlg.NBattleStatisticType.Heal);
                    nPlayerValue = m_PlayerStateInfo.m_Heal;
                    break;
                default:
                    break;
            }
            // A non-positive max gives an empty bar instead of dividing by zero, and the float
            // cast keeps the ratio from truncating to 0.
            if (nMaxValue > 0)
            {
                m_Slder.value = nPlayerValue / (float)nMaxValue;
            }
            else
            { 
                m_Slder.value = 0.0f;
            }

            // The number is written only inside the slider branch, so a row without a slider
            // leaves m_TxValue untouched.
            if (m_TxValue != null)
            {
                m_TxValue.text = nPlayerValue.ToString();
            }
        }

    }
}
