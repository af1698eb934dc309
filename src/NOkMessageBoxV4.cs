/*
 * Shows a one-button confirmation dialog pushed through NManagerBase from its own prefab, with its
 * own static box, callback and DidMessageBoxOKEvent. Caption, content and button labels are found
 * by child name. Execute and OnClick_Close both fire the event, run the stored callback once and
 * then close. Opening again destroys the previous box and drops its callback.
 */
using UnityEngine;
using System.Collections;

public class NOkMessageBoxV4 : NGuiBase 
{
	public static GameObject sm_OkMessageBox = null;

	public delegate void OkMessageBoxEvent ();

	public static event OkMessageBoxEvent DidMessageBoxOKEvent;
	public static NEventDelegate sm_OkMessageBoxEvent;

	public new void Awake()
	{
	}
	
    protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy() 
	{
		base.OnDestroy();		
	}	
	
	public void Execute()
	{		
		// The coroutine runs up to its first yield at once, so the event fires before the
		// callback.
		StartCoroutine(DidExecute());

		if (sm_OkMessageBoxEvent != null)
		{
			// The callback is cleared before it runs, so a callback that opens a new box keeps its
			// new callback.
			NEventDelegate okEvent		= sm_OkMessageBoxEvent;
			sm_OkMessageBoxEvent		= null;
			okEvent.Execute();
		}
		base.OnClick_Close();
	}

	IEnumerator DidExecute()
	{
		if (DidMessageBoxOKEvent != null) {
			DidMessageBoxOKEvent();
		}
		yield return null;
	}

	public static void OpenMessageBox(string cationText, string contentText, MonoBehaviour callbackObj = null, string callbackFunc = "")
	{
		// Supplies the localized confirm text as the button label.
		OpenMessageBox(cationText, contentText, NUtil.Localize("Label_Common_Confirm"), callbackObj, callbackFunc);
	}

	public static void OpenMessageBox(string cationText, string contentText, string buttonText, MonoBehaviour callbackObj = null, string callbackFunc = "")
	{
		CloseMessageBox();
		
		sm_OkMessageBox = NManagerBase.sm_BaseInstance.PushDialog("Resources/Prefabs/UI/MsgBox/NOkMessageBoxV4PreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);

		// Labels are matched by object name among the root and its active descendants.
		Transform[] newTrans = sm_OkMessageBox.GetComponentsInChildren<Transform>();
	
		foreach( Transform child in newTrans )
		{
			switch( child.name )
			{
			case "spCaptionText":
			{
				UILabel captionLabel = child.gameObject.GetComponent<UILabel>();
				
				if( captionLabel )
				{
					captionLabel.text = cationText;
				}
			}
				break;
				
			case "spContentText":
			{
				UILabel contentLabel = child.gameObject.GetComponent<UILabel>();
				
				if( contentLabel )
				{
					contentLabel.text = contentText;
				}
			}
				break;
			case "Label_Ok":
			{
				UILabel buttonLabel = child.gameObject.GetComponent<UILabel>();
				if( buttonLabel )
				{
					buttonLabel.text = buttonText;
				}
			}
				break;
			}
		}

		// A callback needs both an object and a non-empty method name; otherwise none is kept.
		if (callbackObj != null && callbackFunc != string.Empty) {

			sm_OkMessageBoxEvent = new NEventDelegate(callbackObj, callbackFunc);
		
		}else{
			sm_OkMessageBoxEvent		= null;
		}
	
	}	

	public static void CloseMessageBox()
	{
		if(sm_OkMessageBox != null)
		{
			GameObject.Destroy( sm_OkMessageBox );
		}
		
		sm_OkMessageBox = null;
		sm_OkMessageBoxEvent		= null;
	}

	public override void OnClick_Close()
	{
		// A close button click behaves like Execute: the event fires, then the callback runs once,
		// then the box closes.
		StartCoroutine(DidExecute());
		
		if (sm_OkMessageBoxEvent != null)
		{
			NEventDelegate okEvent		= sm_OkMessageBoxEvent;
			sm_OkMessageBoxEvent		= null;
			okEvent.Execute();
		}
		base.OnClick_Close();
	}
}
