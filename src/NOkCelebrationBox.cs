/*
 * Opens a celebration OK box under the "UI Camera" object, fills its caption and content labels,
 * and can also show one item. One frame later it spawns effect prefabs under m_Frame. Static
 * fields hold the single open box and its callback, and opening a new box destroys the old one. A
 * close button click runs the callback once. A notify close destroys the box without running it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NOkCelebrationBox : NGuiBase
{
	/// <summary>
	/// Shared by every instance and overwritten whenever another box opens.
	/// </summary>
	public static GameObject sm_OkCeleMessageBox = null;
	public static NEventDelegate sm_OkCeleMessageBoxEvent;

	public GameObject m_Frame;
	
	public string[] m_EffectPaths;
	public UILabel m_Caption;
	public UILabel m_ContentText;

	public NUpdateItemInfo m_ItemInfo;

	protected override void Start()
	{
		base.Start();

		if (m_EffectPaths != null) 
		{			
			StartCoroutine(ShowCelebration());
		}
	}
	
	IEnumerator ShowCelebration()
	{
		
		if(m_EffectPaths == null) yield break;
		
		// Effects are spawned only after the first frame has finished.
		yield return new WaitForEndOfFrame();
		
		foreach(string effPath in m_EffectPaths)
		{
			if(string.IsNullOrEmpty(effPath)) continue;
			
			GameObject effAsset = AssetLoader.LoadAsset<GameObject>(effPath, true, GameLoad.CachingType.Mortality_LoadStep);
			
			if(effAsset != null)
			{
				GameObject newObj = AddChild(m_Frame, effAsset, false);
				if(newObj != null)
				{
					// When time is stopped or nearly so (timeScale at most 0.02), each spawned
					// effect gets an NZeroTimeUpdater, reusing one already on the prefab, and the
					// updater is started.
					if(Time.timeScale <= 0.02f)
					{
						NZeroTimeUpdater newZeroUpdater = newObj.GetComponent<NZeroTimeUpdater>();
						
						if(newZeroUpdater == null)
						{
							newZeroUpdater = newObj.AddComponent<NZeroTimeUpdater>();
						}
						
						if(newZeroUpdater != null)
						{
							newZeroUpdater.StartZeroTimeUpdater();
						}
					}
				}
			}
		}
		
		yield return null;
	}
	
	public override void OnClick_Close()
	{
		base.OnClick_Close();

		// The callback runs after the base close and is then cleared, so it fires at most once.
		if (sm_OkCeleMessageBoxEvent != null)
		{
			sm_OkCeleMessageBoxEvent.Execute();
			sm_OkCeleMessageBoxEvent	= null;
		}
	}

	public override void OnNotify_Close()
	{
		// The static close drops the callback without running it, and then the close sound plays.
		CloseMessageBox();
		PlayCloseSound();
	}

	public void SetItemInst(NItemInstance inst)
	{
		if(m_ItemInfo != null)
		{
			m_ItemInfo.Item_Inst = inst;
		}
	}

	#region Static Functions
	/// <summary>
	/// Open Message Item Box
	/// </summary>
	public static GameObject OpenMessageItemBox(string cationText, string contentText, NItemData item_data, NEventDelegate event_delegate = null)
	{
		// Without item data no box opens and the caller gets null.
		if(item_data == null)
		{
			return null;
		}

		// The item data is wrapped in a new NItemInstance and passed to the instance overload.
		return OpenMessageItemBox(cationText, contentText, new NItemInstance(item_data), event_delegate);

	}//public static GameObject OpenMessageItemBox(string cationText, string contentText, NItemData item_data, NEventDelegate event_delegate = null)
	//------------------------------------------------------------------------------
	public static GameObject OpenMessageItemBox(string cationText, string contentText, NItemInstance item_inst, NEventDelegate event_delegate = null)
	{
		if(item_inst == null)
		{
			return null;
		}

		// The item variant uses its own prefab; the item is set after the caption and content have
		// been filled.
		GameObject newItemBox = OpenMessageBox("bundle/gui/msg/NOkCelebrationItemBoxPreFab.prefab", cationText, contentText, event_delegate);

		if(newItemBox != null)
		{
			NOkCelebrationBox newItemBoxCom = newItemBox.GetComponent<NOkCelebrationBox>();
			
			if(newItemBoxCom != null)
			{
				newItemBoxCom.SetItemInst(item_inst);
			}
		}
		
		return newItemBox;

	}//public static GameObject OpenMessageItemBox(string cationText, string contentText, NItemInstance item_inst, NEventDelegate event_delegate = null)

	/// <summary>
	/// Open Message Box
	/// </summary>
	public static GameObject OpenMessageBox(string cationText, string contentText, NEventDelegate event_delegate = null)
	{
		return OpenMessageBox("bundle/gui/msg/NOkCelebrationBoxPreFab.prefab", cationText, contentText, event_delegate);

	}//public static GameObject OpenMessageBox(string cationText, string contentText, NEventDelegate event_delegate = null)
	//------------------------------------------------------------------------------
	public static GameObject OpenMessageBox(string path, string cationText, string contentText, NEventDelegate event_delegate = null)
	{
		// Any previous box is destroyed and its callback discarded unrun, so at most one box is
		// tracked.
		CloseMessageBox();
		
		GameObject _camera = GameObject.Find("UI Camera");
		if(_camera == null)
		{
			Debug.Log("OpenMessageBox::UI Camera found failed.");
			return null;
		}
		
		GameObject msgAsset = AssetLoader.LoadAsset<GameObject>(path, true, GameLoad.CachingType.Mortality_LoadStep);
		if(msgAsset == null)
		{
			Debug.Log("OpenMessageBox:: "+path+" not found.");
			return null;
		}
		
		// A missing camera or a missing prefab has already returned null, with a log line.
		sm_OkCeleMessageBox = AddChild(_camera, msgAsset, false);
		if(sm_OkCeleMessageBox != null)
		{
			NOkCelebrationBox okMessageBoxInst = sm_OkCeleMessageBox.GetComponent<NOkCelebrationBox>();
			
			if(okMessageBoxInst != null)
			{
				if (okMessageBoxInst.m_Caption != null) 
				{
					okMessageBoxInst.m_Caption.text = cationText;
				}
						
				if (okMessageBoxInst.m_ContentText != null) 
				{
					okMessageBoxInst.m_ContentText.text = contentText;
				}
			}
		}

		// The callback is stored even when instantiation or the component lookup failed.
		sm_OkCeleMessageBoxEvent = event_delegate;

		return sm_OkCeleMessageBox;

	}//public static GameObject OpenMessageBox(string path, string cationText, string contentText, NEventDelegate event_delegate = null)
	//------------------------------------------------------------------------------
	public static void CloseMessageBox()
	{
		if(sm_OkCeleMessageBox != null)
		{
			GameObject.Destroy( sm_OkCeleMessageBox );
		}
		
		sm_OkCeleMessageBox = null;
		sm_OkCeleMessageBoxEvent = null;

	}//public static void CloseMessageBox()
	#endregion Static Functions
}
