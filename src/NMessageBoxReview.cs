/*
 * A review prompt whose buttons update NConfigManager's Review_Possible and Review_Later flags.
 * Every button clears Review_Possible. Later sets Review_Later, while the final choices clear it.
 * Good opens the store listing and Bad opens NReviewPage. Start shows the Later button on the
 * first prompt and replaces it with a final close button once Later has been chosen.
 */
using UnityEngine;

public class NMessageBoxReview : NGuiBase
{
	//////////////////////////////////////////////////////////////////////////
	public GameObject m_BtnLater;
	public GameObject m_BtnFinalClose;
	//////////////////////////////////////////////////////////////////////////
	public static NMessageBoxReview sm_Instance = null;
	//////////////////////////////////////////////////////////////////////////

	public static NMessageBoxReview OpenMessagReview()
	{
		NMessageBoxReview mb = null;
		GameObject obj = NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/msg/NPanelMessageBoxReView.prefab");
		if(obj != null)
		{
			mb = obj.GetComponent<NMessageBoxReview>();
		}
	
		return mb;
	}


	//////////////////////////////////////////////////////////////////////////

	protected override void Start()
	{
		base.Start();
		if(sm_Instance != null)
		{
			sm_Instance.CloseMessageBox();
		}
		
		sm_Instance = this;


		// If Review_Later is set, the user has already postponed once, so the Later button is
		// hidden and the final close button is shown.
		if(NConfigManager.Review_Later)
		{
			if(m_BtnLater!=null)
				m_BtnLater.SetActive(false);
			
			if(m_BtnFinalClose!=null)
				m_BtnFinalClose.SetActive(true);
		}
		else
		{
			if(m_BtnLater!=null)
				m_BtnLater.SetActive(true);

			if(m_BtnFinalClose!=null)
				m_BtnFinalClose.SetActive(false);
		}

	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}
	
	//////////////////////////////////////////////////////////////////////////
	public void CloseMessageBox()
	{
		if(gameObject != null)
		{
			Destroy(gameObject);
		}
		sm_Instance = null;
	}
	
	public void OnClick_Later()
	{
		NConfigManager.Review_Possible = false;
		NConfigManager.Review_Later = true;

		CloseMessageBox();
	}
	
	public void OnClick_FinalClose()
	{
		NConfigManager.Review_Possible = false;
		NConfigManager.Review_Later = false;

		CloseMessageBox();
	}
	
	public void OnClick_Bad()
	{
		NConfigManager.Review_Possible = false;
		NConfigManager.Review_Later = false;

		NReviewPage.OpenReviewPage();
		
		CloseMessageBox();
	}
	
	public void OnClick_Good()
	{
		NConfigManager.Review_Possible = false;
		NConfigManager.Review_Later = false;

		// The Android market scheme opens the store listing for this fixed package id.
		Application.OpenURL("market://details?id=" + "com.example.fivekings_aos"); 
		
		CloseMessageBox();
	}

	public override void OnClick_Close()
	{
		// Closing follows the same rules as the buttons. After an earlier postpone it ends
		// prompting; otherwise it counts as Later. Trace: the first close sets Review_Later to
		// true, and a close on the next prompt clears both flags.
		if( NConfigManager.Review_Later )
		{
			NConfigManager.Review_Possible = false;
			NConfigManager.Review_Later = false;
		}
		else
		{
			NConfigManager.Review_Possible = false;
			NConfigManager.Review_Later = true;
		}

		// The base close handler runs only after the flags are updated.
		base.OnClick_Close();
	}

}
