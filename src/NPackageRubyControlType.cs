/*
 * Holds widget references for a ruby package entry: the buy button and price, plus the get button
 * with its count, timer and image.
 */
using UnityEngine;

public class NPackageRubyControlType : MonoBehaviour
{
	public UIButton				m_BtnBuy	= null;
	public UILabel				m_TxPrice	= null;
	
	// 루비 상품 (구매 / 수령) 개선
	public GameObject			m_wgBtnGet	= null;
	public UIButton				m_BtnGet	= null;
	public UILabel				m_TxCount	= null;
	public UILabel				m_TxRemainTime	= null;
	public UISprite 			m_SpRewardImage = null;
}
