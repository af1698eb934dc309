/*
 * Opens a single OK message box from a prefab and fills its caption and body labels. On Execute it
 * raises the static DidUDWBoxOKEvent, runs the one-shot callback given to OpenUDWBox, then closes
 * the box. The open box and its callback live in static fields, so opening a new box first closes
 * the old one and drops its callback.
 */
using UnityEngine;
using System.Collections;

public class NOkUDWBox : NGuiBase
{
	#region Declair
	public static GameObject sm_OkUDWBox = null;

	public delegate void OkMessageBoxEvent();

	public static event OkMessageBoxEvent DidUDWBoxOKEvent;

	public static NEventDelegate sm_OkUDWBoxEvent;
	#endregion


	//--------------------------------------------------------------------------------------------------
	#region MonoBehaviour
	public void Awake()
	{
	}

	//--------------------------------------------------------------------------------------------------
	protected override void Start ()
	{
		base.Start ();
	}

	//--------------------------------------------------------------------------------------------------
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion


	//--------------------------------------------------------------------------------------------------
	public void Execute ()
	{
		// StartCoroutine runs DidExecute up to its first yield right away, so DidUDWBoxOKEvent
		// subscribers run before the stored callback.
		StartCoroutine( DidExecute() );

		if(sm_OkUDWBoxEvent != null)
		{
            NEventDelegate okEvent = sm_OkUDWBoxEvent;
            // Cleared before running so the callback belongs to one box only.
            sm_OkUDWBoxEvent = null;
            // Because the static is already null, a callback that opens another box can install
            // its own callback without this call wiping it.
            okEvent.Execute();
		}

		OnClick_Close();
	}

	//--------------------------------------------------------------------------------------------------
	IEnumerator DidExecute() 
	{
		if (DidUDWBoxOKEvent != null) 
		{
			DidUDWBoxOKEvent();
		}

		yield return null;
	}

	//--------------------------------------------------------------------------------------------------
	public static void OpenUDWBox(string cationText, string contentText, MonoBehaviour callbackObj = null, string callbackFunc = "" )
	{
		// Closing first means only one box from this class is open at a time, and the previous
		// callback cannot fire on the new box.
		CloseUDWBox();

		sm_OkUDWBox = NManagerBase.sm_BaseInstance.PushDialog("Resources/Prefabs/UI/MsgBox/NOkUDWBoxPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep );


		// Set Event
		Transform[] children;
		children = sm_OkUDWBox.GetComponentsInChildren<Transform>(); 
		
		foreach ( Transform child in children )
		{
			if( child.name == "spCaptionText" )
			{
				UILabel texId = child.gameObject.GetComponent<UILabel>();
				if( texId )
				{
					texId.text = cationText;
				}
			}
			else if( child.name == "spContentText" )
			{
				UILabel texId = child.gameObject.GetComponent<UILabel>();
				if( texId )
				{
					texId.text = contentText;
				}
			}
		}

		// The callback is kept only when both a target and a non-empty method name are given; the
		// default arguments leave none.
		if(null != callbackObj && string.Empty != callbackFunc)
		{
            sm_OkUDWBoxEvent = new NEventDelegate(callbackObj, callbackFunc);
		}
		else
		{
            sm_OkUDWBoxEvent = null;
		}

	}

	//--------------------------------------------------------------------------------------------------
	public static void CloseUDWBox()
	{
		if(null != sm_OkUDWBox)
		{
			GameObject.Destroy( sm_OkUDWBox );
		}

		sm_OkUDWBox = null;
		sm_OkUDWBoxEvent = null;
	}
}
