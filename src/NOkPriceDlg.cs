/*
 * Shows a confirm dialog with a caption, button text, body text and an optional price, and runs
 * one stored callback when OK is pressed. Start finds the labels and sprites by child name, then
 * UpdateOkPriceDlg copies the public string and price fields into them. Fields changed after Start
 * appear only after another UpdateOkPriceDlg call. The newest dialog is reachable through
 * sm_Instance, which Awake sets and OnDestroy clears.
 */
using UnityEngine;

public class NOkPriceDlg : NGuiBase
{
	// Static Object
	public static NOkPriceDlg sm_Instance = null;

	// Use for
	private UILabel m_txCaption = null;
	private UILabel m_txBtnDesc = null;
	private UILabel m_txContent = null;
	private UILabel m_txPrice = null;

	/// <summary>
	/// UpdateOkPriceDlg picks the price as follows: a positive jewel price wins over the gold
	/// price, and a value of zero or less counts as no price.
	/// </summary>
	public int m_GoldPrice = 0; 
	public int m_JewelPrice = 0; 

	private UISprite m_spJewel = null;
	private UISprite m_spGold = null;


	public string m_strCaption = string.Empty;
	public string m_strBtnDesc = string.Empty;
	public string m_strContent = string.Empty;

	/// <summary>
	/// Holds the target and method given to SetEvent until OnClick_Ok runs and clears it.
	/// </summary>
	NEventDelegate m_EventDelegate = new NEventDelegate();

	//--------------------------------------------------------------------------------------------------
	void Awake()
	{
		sm_Instance = this;
	}

	//--------------------------------------------------------------------------------------------------
	protected override void Start ()
    {
		base.Start ();

		// Local Var
		Transform[] children;
		// Without includeInactive this returns only active objects, the root among them. A child
		// that is inactive at Start leaves its field null, and if two children share a name, the
		// later one in the list wins.
		children = gameObject.GetComponentsInChildren<Transform>(); 

		foreach ( Transform child in children )
		{
			switch( child.name )
			{
			case "txCaption":
				{
					m_txCaption = child.GetComponent<UILabel>();
					if( null == m_txCaption )
					{
						Debug.Log("NOkPriceDlg::txCaption cant find");
					}
					break;
				}
			case "txBtnDesc":
				{
					m_txBtnDesc = child.GetComponent<UILabel>();
					if( null == m_txBtnDesc )
					{
						Debug.Log("NOkPriceDlg::txBtnDesc cant find");
					}
					break;
				}
			case "txContent":
				{
					m_txContent = child.GetComponent<UILabel>();
					if( null == m_txContent )
					{
						Debug.Log("NOkPriceDlg::txContent cant find");
					}
					break;
				}
			case "txPrice":
				{
					m_txPrice = child.GetComponent<UILabel>();
					if( null == m_txPrice )
					{
						Debug.Log("NOkPriceDlg::txPrice cant find");
					}
					break;
				}
			case "spJewel":
				{
					m_spJewel = child.GetComponent<UISprite>();
					if( null == m_spJewel )
					{
						Debug.Log("NOkPriceDlg::spJewel cant find");
					}
					break;
				}
			case "spGold":
				{
					m_spGold = child.GetComponent<UISprite>();
					if( null == m_spGold )
					{
						Debug.Log("NOkPriceDlg::spGold cant find");
					}
					break;
				}
			default:
				break;
			}
		}

		// Parts that were not found stay null and UpdateOkPriceDlg skips them, so a prefab lacking
		// a part still opens.
		UpdateOkPriceDlg();
	}

	//--------------------------------------------------------------------------------------------------
	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}


	//--------------------------------------------------------------------------------------------------
	public void  OnClick_Ok()
	{
		m_EventDelegate.Execute();
		// The callback runs before the dialog closes, and is then cleared so it fires once for
		// each SetEvent.
		m_EventDelegate.Clear();

		OnClick_Close();
	}

	//--------------------------------------------------------------------------------------------------
	public void SetEvent(MonoBehaviour callObj, string callFunc) 
	{
		m_EventDelegate.Set( callObj, callFunc );
	}

	//--------------------------------------------------------------------------------------------------
	public void UpdateOkPriceDlg()
	{
		if( null != m_txCaption )
		{
			m_txCaption.text = m_strCaption;
		}

		if( null != m_txBtnDesc )
		{
			m_txBtnDesc.text = m_strBtnDesc;
		}

		if( null != m_txContent )
		{
			m_txContent.text = m_strContent;
		}

		// Example: jewel 0 and gold 500 take the second branch, which shows the gold icon, hides
		// the jewel icon and writes 500 through NUtil.GetMoneyString. With both at 0, both icons
		// are hidden and the price text is blanked.
		if( 0 < m_JewelPrice )
		{
			if( null != m_spJewel )
			{
				m_spJewel.gameObject.SetActive( true );
			}
			
			if( null != m_spGold )
			{
				m_spGold.gameObject.SetActive( false );
			}
		
			if( null != m_txPrice )
			{
				m_txPrice.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_JewelPrice)); 
			}
		}
		else if( 0 < m_GoldPrice )
		{
			if( null != m_spJewel )
			{
				m_spJewel.gameObject.SetActive( false );
			}
			
			if( null != m_spGold )
			{
				m_spGold.gameObject.SetActive( true );
			}
			
			if( null != m_txPrice )
			{
				m_txPrice.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_GoldPrice)); 
			}
		}
		else 
		{
			if( null != m_spJewel )
			{
				m_spJewel.gameObject.SetActive( false );
			}
			
			if( null != m_spGold )
			{
				m_spGold.gameObject.SetActive( false );
			}
			
			if( null != m_txPrice )
			{
				m_txPrice.text = string.Empty; 
			}
		}
	}
}
