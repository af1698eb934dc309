/*
 * Purchase dialog for one rune roulette step. NRuneRoulette opens it and calls UpdateRouletteDlg
 * with the step, which shows only that step's widget and the step price. OnClick_Roulette looks up
 * the price again for the stored step and checks the Ruby balance. It then sets the roulette's
 * result code to -2 and closes the dialog.
 */
using UnityEngine;

public class NPanelRuneRouletteDlg : NGuiBase
{
    public UIWidget[]   m_RouletteSteps;
    public UILabel      m_JewelPrice;

    /// <summary>
    /// Set only by UpdateRouletteDlg; left at 0, the step 0 price is used.
    /// </summary>
    private int m_RouletteStepIdx;

    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {

    }

    public void OnClick_Roulette()
    {
        int price = 0;
        if(NRuneRoulette.sm_Instance != null)
        {
            price = NRuneRoulette.sm_Instance.GetRuneRoulettePrice(m_RouletteStepIdx);
        }

        // GetRuneRoulettePrice returns 0 for a step outside 0 to 4, and the price stays 0 without
        // a roulette; either way the dialog closes without spending.
        if (price == 0)
        {
            Destroy(gameObject);

            Debug.Log("OnClick_Roulette::wring param.");
            return;
        }

        if (NUserInstance.CheckWealthBalance(WealthType.Ruby, price, COMMON_TYPE.ECONOMIC_SPEND) == false)
            return;

        // Any value other than -1 makes NRuneRoulette.OnClick_Roulette ignore clicks until
        // OnFinish_RuneRoulettePresent sets it back to -1.
        if (NRuneRoulette.sm_Instance != null)
            NRuneRoulette.sm_Instance.m_SuccessCode = -2;				// 서버에서 전송 해준 패킷 결과 설정 초기화

        if (!!NSession.sm_Session)
        {
            bool succeed = Random.Range(0, 32767) % 2 == 0 ? true : false;
        }

        Destroy(gameObject);
    }

    public void UpdateRouletteDlg(int rouletteStep)
    {
        m_RouletteStepIdx = rouletteStep;

        // Only the widget at the given step stays active. Null entries are skipped.
        if(m_RouletteSteps != null)
        {
            for(int idx = 0; idx < m_RouletteSteps.Length; ++idx)
            {
                if(m_RouletteSteps[idx] == null)
                    continue;

                if(idx == rouletteStep)
                {
                    m_RouletteSteps[idx].gameObject.SetActive(true);
                }
                else
                {
                    m_RouletteSteps[idx].gameObject.SetActive(false);
                }
            }
        }

        if(m_JewelPrice != null)
        {
            if(NRuneRoulette.sm_Instance != null)
            {
                m_JewelPrice.text = NRuneRoulette.sm_Instance.GetRuneRoulettePrice(m_RouletteStepIdx).ToString();
            }
            else
            {
                m_JewelPrice.text = string.Empty;
            }
        }
    }
};
