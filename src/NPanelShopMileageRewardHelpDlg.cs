/*
 * Help panel with one button per mileage grade. Each button writes that grade's product constant
 * into NShopMileageRewardTableDlg.sm_MileageProductIndex before the reward table dialog is pushed.
 * When a table dialog already exists, only the static index changes and no new dialog opens.
 */
using UnityEngine;

public class NPanelShopMileageRewardHelpDlg : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    public static NPanelShopMileageRewardHelpDlg sm_Instance = null;

    protected virtual void Awake()
    {
        sm_Instance = this;
    }
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// S등급 타입 도움말
    /// </summary>
    public void OnClick_Open_S_Mileage()
    {
        NShopMileageRewardTableDlg.sm_MileageProductIndex = NConstantsCS.Shop_Mileage.S_Grade_Product;
        OpenMileageRewardTableDlg();
    }

    /// <summary>
    /// A등급 타입 도움말
    /// </summary>
    public void OnClick_Open_A_Mileage()
    {
        NShopMileageRewardTableDlg.sm_MileageProductIndex = NConstantsCS.Shop_Mileage.A_Grade_Product;
        OpenMileageRewardTableDlg();
    }

    /// <summary>
    /// B등급 타입 도움말
    /// </summary>
    public void OnClick_Open_B_Mileage()
    {
        NShopMileageRewardTableDlg.sm_MileageProductIndex = NConstantsCS.Shop_Mileage.B_Grade_Product;
        OpenMileageRewardTableDlg();
    }

    /// <summary>
    /// 마일리지 보상 테이블
    /// </summary>
    private void OpenMileageRewardTableDlg()
    {
        // Prevents a second table dialog; the existing one is left as it is.
        if (NShopMileageRewardTableDlg.sm_Instance == null)
        {
            if (NManagerBase.sm_BaseInstance != null)
                NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/shop/NPanelShopMileageRewardTableDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
        }
    }	
};
