/*
 * Loads a confirmation prefab, adds it under the "UI Camera" object and fills the caption and
 * content labels found by name. Static fields track one box and its callback, and opening again
 * destroys the old box first. Only Execute fires DidMessageBoxOKEvent and the callback; the close
 * inherited from NGuiBase does neither.
 */
using UnityEngine;
using System.Collections;

public class NOkMessageBoxV2 : NGuiBase 
{
	public static GameObject sm_OkMessageBox = null;

	public delegate void OkMessageBoxEvent ();

	public static event OkMessageBoxEvent DidMessageBoxOKEvent;
	public static NEventDelegate sm_OkMessageBoxEvent;
	
	
	protected override void Start()
	{
		base.Start();
	}
	public void Execute()
	{
		StartCoroutine(DidExecute());

		if (sm_OkMessageBoxEvent != null)
		{
			// The callback runs first and is cleared afterwards, and then the box closes.
			sm_OkMessageBoxEvent.Execute();
			sm_OkMessageBoxEvent		= null;
		}
		OnClick_Close();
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
		// Any open box is destroyed before the camera and the prefab are checked, so a failed open
		// leaves no box at all.
		CloseMessageBox();

		GameObject _camera = GameObject.Find("UI Camera");
		if(_camera == null)
		{
			Debug.Log("OpenMessageBox::UI Camera found failed.");
			return;
		}

		GameObject msgAsset = AssetLoader.LoadAsset<GameObject>("Resources/Prefabs/UI/MsgBox/NOkMessageBoxV2PreFab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
		if(msgAsset == null)
		{
			Debug.Log("OpenMessageBox:: Resources/Prefabs/UI/MsgBox/NOkMessageBoxV2PreFab.prefab not found.");
			return;
		}

		sm_OkMessageBox = AddChild(_camera, msgAsset, false);

		// Labels are found by object name among the root and its active descendants.
		Transform[] newTrans = sm_OkMessageBox.GetComponentsInChildren<Transform>();
	
		foreach( Transform child in newTrans )
		{
			if( child.name == "spCaptionText" )
			{
				UILabel captionLabel = child.gameObject.GetComponent<UILabel>();
				
				if( captionLabel )
				{
					captionLabel.text = cationText;
				}
			}
			else if( child.name == "spContentText" )
			{
				UILabel contentLabel = child.gameObject.GetComponent<UILabel>();
				
				if( contentLabel )
				{
					contentLabel.text = contentText;
				}
			}
		}

		// A callback is kept only when there is an object and a non-empty method name.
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

}
