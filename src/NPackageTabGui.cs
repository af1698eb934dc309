/*
 * Shows one package tab's name and new mark. SetData stores the product, sets its name and hides
 * the mark. UpdateGui then turns the mark on when the package inventory reports the product as
 * notifiable.
 */
using UnityEngine;

public class NPackageTabGui : MonoBehaviour 
{
	public UILabel m_TxName;
	public GameObject m_ObjNewMark;

	NProductData m_ProductData = null;

	public void SetData(NProductData productData)
	{
		m_ProductData = productData;
		m_TxName.text = productData.GetProductNameNS();

		SetNewMark( false );
		UpdateGui();
	}
    
	public void UpdateGui()
    {
		if(NShopPackageInven.sm_Instance != null && m_ProductData != null)
		{
			bool result = NShopPackageInven.sm_Instance.IsNotifyArchivePackage(m_ProductData);
			SetNewMark( result );
		}
	}
	
	public void SetNewMark(bool active)
	{
		if(m_ObjNewMark != null)
		{
			m_ObjNewMark.SetActive(active);
		}
	}
}
