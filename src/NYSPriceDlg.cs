/*
 * A yes/no dialog that shows a price in one wealth type. OpenNYSPriceDlg closes any earlier
 * dialog, loads and pushes the prefab, and fills the labels. Labels receive only non-empty text
 * and otherwise keep the prefab's own text. It then shows the matching wealth icon and price and
 * stores optional callbacks in statics. OnClick_Yes and OnClick_No each run their stored callback
 * once, clear it and close the dialog.
 */
using UnityEngine;

#region System class NYSPriceDlg 
public class NYSPriceDlg : NGuiBase 
{
	public static NYSPriceDlg sm_Instance = null;
	public static GameObject sm_NYSPriceDlg;
	/// <summary>
	/// Static, so only the most recently opened dialog's callbacks are kept.
	/// </summary>
	public static NEventDelegate sm_YesMessageBoxEvent;
	public static NEventDelegate sm_NoMessageBoxEvent;

	public UILabel m_TxContent;
	public UILabel m_TxCaption;
	public UILabel m_TxPrice;
	public UILabel m_txYes;
	public GameObject[] m_WealthIcons;

	protected override void Start() 
	{	
        base.Start();
		sm_Instance = this;
	}

	protected override void OnDestroy() 
	{		
        base.OnDestroy();

		sm_Instance = null;
	}

	public void OnClick_Yes() 
	{
		// The callback is cleared after it runs so it cannot fire twice.
		if (sm_YesMessageBoxEvent != null) 
		{
			sm_YesMessageBoxEvent.Execute();
			sm_YesMessageBoxEvent = null;
		}
		OnClick_Close();
	}
	
	public void OnClick_No() 
	{
		if (sm_NoMessageBoxEvent != null) 
		{
			sm_NoMessageBoxEvent.Execute();
			sm_NoMessageBoxEvent = null;
		}
		OnClick_Close();
	}

	/// <summary>
	/// Icon slots are indexed by the numeric value of WealthType. Slot i is active only when i
	/// equals that value, so a value outside the array hides every icon.
	/// </summary>
	public void UpdateWealth(WealthType eWealthType, int Count)
	{
		if(m_WealthIcons != null)
		{
			for(int i = 0;i< m_WealthIcons.Length; i++)
			{
				if(m_WealthIcons[i] == null)
					continue;

				m_WealthIcons[i].SetActive(i == (int)eWealthType);
			}
		}
	
		if(m_TxPrice != null)
		{
			// The count is formatted by NUtil.GetMoneyString from its decimal string form.
			m_TxPrice.text = NUtil.GetMoneyString(Count.ToString());
		}
	}

	public static void OpenNYSPriceDlg(string cationText, string contentText, string yesText, WealthType eWealthType, int Count, MonoBehaviour yesCallbackObj = null, string yesCallbackFunc = "", MonoBehaviour noCallbackObj = null, string noCallbackFunc = "") 
	{
		CloseMessageBox();
		GameObject temp = AssetLoader.LoadAsset<GameObject>("bundle/gui/msg/NYSPriceDlgPreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
		if (temp == null)
		{
			Debug.Log("OpenMessageBox:: bundle/gui/msg/NYSPriceDlgPreFab.prefab not found.");
			return;
		}
		sm_NYSPriceDlg = NManagerBase.sm_BaseInstance.PushDialog(temp);
		if (sm_NYSPriceDlg != null) 
		{
			NYSPriceDlg script = sm_NYSPriceDlg.GetComponent<NYSPriceDlg>();
			if (script != null) 
			{
				if (script.m_TxCaption != null && !string.IsNullOrEmpty(cationText)) 
				{
					script.m_TxCaption.text = cationText;
				}
				if (script.m_TxContent != null && !string.IsNullOrEmpty(contentText)) 
				{
					script.m_TxContent.text = contentText;
				}
				// yes 버튼 텍스트
				if (script.m_txYes != null && !string.IsNullOrEmpty(yesText)) 
				{
					script.m_txYes.text = yesText;
				}
				script.UpdateWealth(eWealthType, Count);
			}
		}
		// A missing object or method name clears the stored callback, so an earlier dialog's
		// callback is never reused.
		if (yesCallbackObj != null && !string.IsNullOrEmpty(yesCallbackFunc)) 
		{
			sm_YesMessageBoxEvent = new NEventDelegate(yesCallbackObj, yesCallbackFunc);
		} 
		else 
		{
			sm_YesMessageBoxEvent = null;
		}

		if (noCallbackObj != null && !string.IsNullOrEmpty(noCallbackFunc)) 
		{
			sm_NoMessageBoxEvent = new NEventDelegate(noCallbackObj, noCallbackFunc);
		} 
		else 
		{
			sm_NoMessageBoxEvent = null;
		}
	}

	public static void CloseMessageBox() 
	{
		// The yes callback is dropped together with the dialog object.
		if (sm_NYSPriceDlg != null) 
        {
            GameObject.Destroy(sm_NYSPriceDlg);
            sm_NYSPriceDlg = null;
			sm_YesMessageBoxEvent = null;
        }
	}
}
#endregion // System class NYSPriceDlg 
