/*
 * Sets the invade intro label to a localized text chosen by the enemy manager's current wave
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("NTLG/UI/Invade/NPanelInvadeIntroGui")]
public class NPanelInvadeIntroGui : NPanelGuiBase
{
    public UILabel m_txInvadeIntro;

    #region UNITY_FUNCTION
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion UNITY_FUNCTION

    public override void UpdatePanelGuiText()
    {
        // Without an enemy manager the index stays 0, so the first troop text is shown.
        int iWaveIndex = 0;
        if (NEnemyManager.sm_Instance != null)
        {
            iWaveIndex = NEnemyManager.sm_Instance.m_WaveIndex;
        }

        if (m_txInvadeIntro != null)
        {
            // Waves 0 to 2 each have their own troop key. Any other value, such as 3 or a negative
            // index, falls back to the generic invade label.
            switch (iWaveIndex)
            {
                case 0:
                    m_txInvadeIntro.text = NUtil.Localize("Label_Invade_Troop_1");
                    break;
                case 1:
                    m_txInvadeIntro.text = NUtil.Localize("Label_Invade_Troop_2");
                    break;
                case 2:
                    m_txInvadeIntro.text = NUtil.Localize("Label_Invade_Troop_3");
                    break;
                default:
                    m_txInvadeIntro.text = NUtil.Localize("Label_Invade");
                    break;
            }
        }
    }
}
