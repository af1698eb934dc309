/*
 * Exposes an enhance button click handler whose body is empty.
 */
using UnityEngine;


public class NPanelEnhanceDlg : NGuiBase
{
    public void OnClick_Enhance()
    {
    }
}
