using UnityEngine;

/// <summary>
/// Yes/no dialog kept as a single static instance; opening a new one destroys the previous one
/// first.
/// </summary>
public class NMessageBoxYesNo : NGuiBase 
{
	//------------------------------------------------------------------------------
	public static NMessageBoxYesNo sm_Instance;		//	인스턴스

	public UILabel m_TextMessage;					//	메세지 레이블
	public UILabel m_lbTitle;						//	타이틀
	public UILabel m_lbYes;							//	버튼 Yes
	public UILabel m_lbNo;							//	버튼 No

	[HideInInspector]
	public NEventDelegate m_EventYes;				//	버튼 클릭 시 발생하는 이벤트 Yes
	[HideInInspector]
	public NEventDelegate m_EventNo;				//	버튼 클릭 시 발생하는 이벤트 No

	//------------------------------------------------------------------------------
	bool m_bOnClick = false;		// 중복 클릭 방지 조절.

	//------------------------------------------------------------------------------


	//------------------------------------------------------------------------------
	public static NMessageBoxYesNo OpenMessageBoxYesNo(string txMessage, NEventDelegate yesEvent, NEventDelegate noEvent = null)
	{
		// Only one yes/no box exists at a time, so any box still open is destroyed before the
		// prefab is pushed again.
		if (sm_Instance != null)
			Destroy(sm_Instance.gameObject);

		sm_Instance = null;

		// PushDialog may return null; the method then returns null and no text or callbacks are
		// set.
		GameObject go = NManagerBase.sm_BaseInstance.PushDialog("Resources/Prefabs/UI/MsgBox/NPanelMessageBoxYesNo.prefab", GameLoad.CachingType.Mortality_LoadStep);
		if (go != null)
		{
			sm_Instance = go.GetComponent<NMessageBoxYesNo>();
		}

		if (sm_Instance != null)
		{
			sm_Instance.MESSAGE		= txMessage;
			sm_Instance.m_EventYes	= yesEvent;
			sm_Instance.m_EventNo	= noEvent;

			// Button captions are reset to the localized defaults on every open, and the overloads
			// that follow may override them.
			sm_Instance.TxYes = NUtil.Localize("Label_Yes");
			sm_Instance.TxNo  = NUtil.Localize("Label_No");

			// Clears the double-click guard so the new box accepts exactly one Yes or No.
			sm_Instance.m_bOnClick = false;

			// Default title; the overloads that follow may override it.
			if (sm_Instance.m_lbTitle)
				sm_Instance.m_lbTitle.text = NUtil.Localize("Label_Common_Notify");

		}
		return sm_Instance;

	}//public static NMessageBoxYesNo OpenMessageBoxYesNo(string txMessage, NEventDelegate yesEvent, NEventDelegate noEvent = null)
	//------------------------------------------------------------------------------
	public static NMessageBoxYesNo OpenMessageBoxYesNo(string title, string txMessage, NEventDelegate yesEvent, NEventDelegate noEvent = null)
	{
		// Sets the title after the base overload has run, so it replaces the default title the
		// base overload leaves in place.
		NMessageBoxYesNo newMessageBoxYestNo = OpenMessageBoxYesNo(txMessage, yesEvent, noEvent);

		if(newMessageBoxYestNo && newMessageBoxYestNo.m_lbTitle)
		{
			newMessageBoxYestNo.m_lbTitle.text = title;
		}

		return newMessageBoxYestNo;

	}//public static NMessageBoxYesNo OpenMessageBoxYesNo(string title, string txMessage, NEventDelegate yesEvent, NEventDelegate noEvent = null)
	//------------------------------------------------------------------------------
	public static NMessageBoxYesNo OpenMessageBoxYesNo(string title, string txMessage, string txBtnYes, string txBtnNo, NEventDelegate yesEvent, NEventDelegate noEvent = null)
	{
		NMessageBoxYesNo newMessageBoxYestNo = OpenMessageBoxYesNo(txMessage, yesEvent, noEvent);
	
		if(newMessageBoxYestNo != null)
		{
			if(newMessageBoxYestNo.m_lbTitle != null)
			{
				newMessageBoxYestNo.m_lbTitle.text = title;
			}

			// Null or empty button text keeps the localized Yes/No captions set by the base
			// overload.
			if(txBtnYes != null && 0 < txBtnYes.Length)
			{
				newMessageBoxYestNo.TxYes = txBtnYes;
			}

			if(txBtnNo != null && 0 < txBtnNo.Length)
			{
				newMessageBoxYestNo.TxNo = txBtnNo;
			}
		}

		return newMessageBoxYestNo;
	}//public static NMessageBoxYesNo OpenMessageBoxYesNo(string title, string txMessage, string txBtnYes, string txBtnNo, NEventDelegate yesEvent, NEventDelegate noEvent = null)
	//------------------------------------------------------------------------------
	public string MESSAGE
	{
		get
		{
			if (m_TextMessage != null)
				return m_TextMessage.text;

			return null;
		}

		set
		{
			if (m_TextMessage != null)
				m_TextMessage.text = value;
		}

	}//public string MESSAGE
	//------------------------------------------------------------------------------
	public string TxYes
	{
		set
		{
			if (m_lbYes != null)
				m_lbYes.text = value;
		}

	}//public string TxYes
	//------------------------------------------------------------------------------
	public string TxNo
	{
		set
		{
			if (m_lbNo != null)
				m_lbNo.text = value;
		}

	}//public string TxNo
	//------------------------------------------------------------------------------
	public new void Awake()
	{
		
	}//public new void Awake()
	//------------------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();
	}//protected override void Start()
	//------------------------------------------------------------------------------
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}//protected override void OnDestroy()
	//------------------------------------------------------------------------------
	public void CloseMessageBox()
	{
		// Callbacks are cleared before closing so that a later close cannot run them a second
		// time.
		m_EventYes = null;
		m_EventNo = null;

		OnClick_Close();

	}//public void CloseMessageBox()
	//------------------------------------------------------------------------------
	public void OnClick_Yes()
	{
		// The first click sets the guard and later Yes/No clicks are ignored, so only one callback
		// ever runs per box.
		if(m_bOnClick)
		{
			return;
		}
		
		m_bOnClick = true;

		// Runs only while a static instance exists; the callback runs before the box closes, so it
		// can still read the box's state.
		if (sm_Instance != null && m_EventYes != null)
			m_EventYes.Execute();

		CloseMessageBox();

	}//public void OnClick_Yes()
	//------------------------------------------------------------------------------
	public void OnClick_No()
	{
		if(m_bOnClick)
		{
			return;
		}
		
		m_bOnClick = true;

		if (sm_Instance != null && m_EventNo != null)
			m_EventNo.Execute();

		CloseMessageBox();

	}//public void OnClick_No()
	//------------------------------------------------------------------------------

}//public class NMessageBoxYesNo : NGuiBase 
