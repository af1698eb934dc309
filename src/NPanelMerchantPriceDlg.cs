/*
 * Confirms a ruby purchase at the merchant shop's current step price. OnClick_Ok reads the price
 * from NPanelMerchantShop. When that price is non-zero and the ruby balance check passes, it sets
 * the rune roulette success code to -2 and destroys this dialog.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class NPanelMerchantPriceDlg : MonoBehaviour
{
    public UILabel m_TxPrice;

    public UISprite m_Jewel;
    public UISprite m_Coin;

    private bool m_CardMerchant = false;

    //####################################################################
    //구매 하겠습니까?
    //####################################################################

    //프랍 생성
    private void Start()
    {
        UpdateMerchantPriceDlg();
    }

    //매 틱마다의 갱신 처리
    private void Update()
    {
    }

    //####################################################################

    public void UpdateMerchantPriceDlg()
    {
    }

    //####################################################################

    public void OnClick_Close()
    {
        Destroy(this.gameObject);
    }

    public void OnClick_Ok()
    {
        if (NPanelMerchantShop.sm_Instance == null)
        {
            return;
        }

        int RebuyLimit = 0;
        int RebuyPrice = 0;

        NPanelMerchantShop.sm_Instance.GetMerchantPrice(
                                        NPanelMerchantShop.sm_Instance.m_MerchantStepIdx,
                                        out RebuyPrice,
                                        out RebuyLimit
                                        );
        int BuyPrice = RebuyPrice;

        // A zero price closes the dialog and logs; a failed balance check below returns without
        // closing, leaving the dialog up.
        if (BuyPrice == 0 && BuyPrice == 0)
        {
            Destroy(this.gameObject);
            Debug.Log("NPanelMerchantPriceDlg::OnClick_Ok::wring param.");
            return;
        }

        if (!NUserInstance.CheckWealthBalance(WealthType.Ruby, BuyPrice, 2))
        {
            return;
        }

        if (NRuneRoulette.sm_Instance != null)
        {
            // The dialog is destroyed whether or not a rune roulette instance exists.
            NRuneRoulette.sm_Instance.m_SuccessCode = -2;
        }  

        Destroy(this.gameObject);
    }
}
