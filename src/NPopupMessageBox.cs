/*
 * Shows a shared, reference-counted message popup under the UI camera. Each OpenPopupMessageBox
 * call adds one to the count, creating the popup only when none exists. Each ClosePopupMessageBox
 * call takes one off, destroying the popup when the count reaches zero, and the count never drops
 * below zero. Update also closes it on a timer unless unlimited waiting was requested. OnDestroy
 * resets the count, so the next open starts again from one.
 */
using UnityEngine;

public class NPopupMessageBox : MonoBehaviour
{
	public static GameObject sm_PopupMessageBox = null;
	private static int m_RefCount         = 0;

	// 기본이 10초.... 이펙트갱신때문에...
	
	public UILabel m_txDesc;
	public GameObject m_objSpiral;
	public float m_LifeTime = 0.0f;
	private float m_ProcTime = 0.0f;
	private bool m_UnLimitWait = false;

	public void Awake()
	{
		// The spiral starts hidden; OpenPopupMessageBox then shows or keeps it hidden through
		// showSpiral.
		if ( m_objSpiral ) {
			m_objSpiral.SetActive( false );
		}
	}
	
	void OnDestroy()
	{
		m_RefCount = 0;
	}
	
	// Use this for initialization
	void Start()
	{
		m_ProcTime = 0.0f;
	}
	
	// Update is called once per frame
	void Update()
	{
		// With unlimited waiting the timer never advances, so only ClosePopupMessageBox calls
		// remove the popup.
		if (m_UnLimitWait == true)
		{
			return;
		}

		m_ProcTime += Time.unscaledDeltaTime;
		
		// The 10-second cap applies even when m_LifeTime is larger, so 15 still closes after just
		// over 10 s. Once the limit passes this runs every frame and takes one off the count each
		// time, so a count of 3 removes the popup on the third such frame.
		if ((m_LifeTime > 0.0f && m_ProcTime >= m_LifeTime) || m_ProcTime > 10.0f)
			ClosePopupMessageBox();
	}
	
	public static void OpenPopupMessageBox(string strDesc, bool showSpiral = true, bool bUnlimitWait = false)
	{
		// An already open popup keeps its first text and spiral setting; this call only adds one
		// to the count.
		if (sm_PopupMessageBox != null)
		{
			m_RefCount += 1;
			return;
		}

		GameObject rootStage = null;

		// The manager's stored UI camera is preferred, and a search by name is the fallback.
		if (NManagerBase.sm_BaseInstance != null)
			rootStage = NManagerBase.sm_BaseInstance.m_UiCam;

		// 기존에 설정해둔 UI Camera가 없으면 찾도록 시도
		if (rootStage == null)
			rootStage = GameObject.Find("UI Camera");

		if (rootStage == null)
		{
			Debug.Log("OpenPopupMessageBox::UI Camera found failed.");
			return;
		}
		
		GameObject prefabPopupMessage = AssetLoader.LoadAsset<GameObject>("Resources/Prefabs/UI/MsgBox/NPopupMessageBoxPreFab.prefab");
		
		if (prefabPopupMessage == null)
		{
			Debug.Log("OpenPopupMessageBox:: Resources/Prefabs/UI/MsgBox/NPopupMessageBoxPreFab.prefab found failed.");
			return;
		}
		
		sm_PopupMessageBox = NGuiBase.AddChild(rootStage, prefabPopupMessage);

		if (sm_PopupMessageBox != null)
		{
			NPopupMessageBox popupMessageBox = sm_PopupMessageBox.GetComponent<NPopupMessageBox>();
			
			if (popupMessageBox != null)
			{
				if (popupMessageBox.m_txDesc != null)
				{
					popupMessageBox.m_txDesc.text = strDesc;
					popupMessageBox.m_UnLimitWait = bUnlimitWait;
				}
			}
			
			if ( popupMessageBox.m_objSpiral ) {
				popupMessageBox.m_objSpiral.SetActive( showSpiral );
			}
		}

		m_RefCount += 1;
	}
	
	public static void ClosePopupMessageBox()
	{
		m_RefCount -= 1;

		if (m_RefCount < 0)
			m_RefCount = 0;

		if (m_RefCount == 0)
		{
			if (sm_PopupMessageBox != null)
			{
				GameObject.Destroy(sm_PopupMessageBox);
				sm_PopupMessageBox = null;
			}
		}
	}
}
