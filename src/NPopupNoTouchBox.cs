/*
 * Puts up a single no-touch popup under the "UI Camera" object and tracks it through a static
 * instance that Awake sets. Opening always destroys the current instance first, so repeated opens
 * replace the popup rather than stack it. Closing destroys whichever instance is registered.
 * Update closes the popup after its LifeTime or after a cap of 10 s, which becomes 30 s with
 * unlimited waiting.
 */
using UnityEngine;

public class NPopupNoTouchBox : MonoBehaviour
{
	public static NPopupNoTouchBox sm_Instance = null;

	// 기본이 10초.... 이펙트갱신때문에...
	protected float m_LifeTime = 0.0f;
	private float m_ProcTime = 0.0f;
	private bool m_UnLimitWait = false;

	public float LifeTime
	{
		get { return m_LifeTime; }
		set { m_LifeTime = value; }
	}

	void Awake()
	{
		// Registering here is how ClosePopupNoTouchBox finds the object that OpenPopupNoTouchBox
		// created; the newest instance to wake replaces any earlier one.
		sm_Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		m_ProcTime = 0.0f;
	}

	void OnDestroy()
	{
	}


	// Update is called once per frame
	void Update()
	{
		m_ProcTime += Time.unscaledDeltaTime;

		if (m_UnLimitWait == true)
		{
			// Unlimited waiting only raises the cap from 10 s to 30 s. A positive LifeTime still
			// closes the popup earlier, so a LifeTime of 5 closes it at 5 s in either mode.
			// LifeTime 0 leaves only the cap.
			if ((m_LifeTime > 0.0f && m_ProcTime >= m_LifeTime) || m_ProcTime > 30f)
			{
				Debug.Log("ClosePopupNoTouchBox - Update");
				ClosePopupNoTouchBox();
			}
		}
		else
		{
			if ((m_LifeTime > 0.0f && m_ProcTime >= m_LifeTime) || m_ProcTime > 10.0f)
			{
				Debug.Log("ClosePopupNoTouchBox - Update");
				ClosePopupNoTouchBox();
			}
		}
	}

	public static void OpenPopupNoTouchBox(bool bUnlimitWait = false)
	{
		// 중복 불필요
		Debug.Log("ClosePopupNoTouchBox - OpenPopupNoTouchBox");
		ClosePopupNoTouchBox();

		GameObject rootStage = GameObject.Find("UI Camera");

		if (rootStage == null)
		{
			Debug.Log("OpenPopupNoTouchBox::UI Camera found failed.");
			return;
		}

		GameObject prefabPopupMessage = AssetLoader.LoadAsset<GameObject>("Resources/Prefabs/UI/MsgBox/NPopupNoTouchBoxPreFab.prefab");

		if (prefabPopupMessage == null)
		{
			Debug.Log("OpenPopupNoTouchBox:: Resources/Prefabs/UI/MsgBox/NPopupNoTouchBoxPreFab.prefab found failed.");
			return;
		}

		Debug.Log("OpenPopupNoTouchBox");
		GameObject popupNoTouchBox = NGuiBase.AddChild(rootStage, prefabPopupMessage);
		// The new object has not run Update yet, so the wait flag is set before its first timer
		// check.
		NPopupNoTouchBox Box = popupNoTouchBox.GetComponent<NPopupNoTouchBox>();
		if (Box != null)
		{
			Debug.Log("ClosePopupNoTouchBox - Unlimit");
			Box.m_UnLimitWait = bUnlimitWait;
		}
	}

	public static void ClosePopupNoTouchBox()
	{
		if (sm_Instance != null)
		{
			GameObject.Destroy(sm_Instance.gameObject);
			sm_Instance = null;
		}
	}
}
