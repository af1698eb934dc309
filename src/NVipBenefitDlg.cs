/*
 * Dialog that only keeps itself in the static sm_Instance while alive, clearing it on destroy.
 */
using UnityEngine;

public class NVipBenefitDlg : NGuiBase
{
    // Singleton instance
    public static NVipBenefitDlg sm_Instance = null;

    private void Awake()
    {
        sm_Instance = this;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }
}
