/*
 * Shows a single black message popup under the "UI Camera" object and removes it after a delay.
 * OpenPopupBlackMessageBox first destroys any popup still open, so only one exists at a time. It
 * then instantiates the prefab and passes the delay and message to its component. Update counts
 * unscaled time and closes the popup once the delay is exceeded.
 */
using UnityEngine;

public class NPopupBlackMessageBox : MonoBehaviour
{
	public static GameObject sm_PopupBloackMessageBox = null;
	public UILabel m_lbMessage;

	float m_ProcTime = 0.0f;
	/// <summary>
	/// The default is 10 seconds; SetMessageBoxInfo replaces it with the delay given to the open
	/// call.
	/// </summary>
	float m_DelayTime = 10.0f;

	// Use this for initialization
	void Start ()
	{
		m_ProcTime = 0.0f;
	}

	// Update is called once per frame
	void Update ()
	{
		// Unscaled time keeps the countdown running even when Time.timeScale is 0.
		m_ProcTime += Time.unscaledDeltaTime;

		// The check is strictly greater, so a delay of 2 closes on the first frame after more than
		// 2 seconds have passed.
		if (m_ProcTime > m_DelayTime)
		{
			ClosePopupBlackMessageBox();
		}
	}

	public static void OpenPopupBlackMessageBox(float delayTime = 10.0f, string message = "" )
	{
		ClosePopupBlackMessageBox();

		GameObject rootStage = GameObject.Find("UI Camera");

		if (rootStage == null)
		{
			Debug.Log("OpenPopupMessageBox::UI Camera found failed.");
			return;
		}

		GameObject prefabPopupMessage = AssetLoader.LoadAsset<GameObject>("Resources/Prefabs/UI/MsgBox/NPopupBlackMessageBoxPreFab.prefab");

		if (prefabPopupMessage == null)
		{
			Debug.Log("OpenPopupNoTouchBox:: Resources/Prefabs/UI/MsgBox/NPopupBlackMessageBoxPreFab.prefab found failed.");
			return;
		}


		sm_PopupBloackMessageBox = NGuiBase.AddChild(rootStage, prefabPopupMessage);

		if (sm_PopupBloackMessageBox != null)
		{
			NPopupBlackMessageBox messageBox = sm_PopupBloackMessageBox.GetComponent<NPopupBlackMessageBox>();

			if (messageBox != null)
			{
				messageBox.SetMessageBoxInfo( delayTime, message );
			}
		}
	}

	public void SetMessageBoxInfo( float delayTime, string message )
	{
		m_DelayTime = delayTime;

		if (m_lbMessage != null)
		{
			m_lbMessage.text = message;
		}
	}

	public static void ClosePopupBlackMessageBox()
	{
		// Unity's bool conversion treats an object that was already destroyed as false, so Destroy
		// is skipped for it.
		if (sm_PopupBloackMessageBox)
		{
			GameObject.Destroy(sm_PopupBloackMessageBox);
			sm_PopupBloackMessageBox = null;
		}
	}
}
