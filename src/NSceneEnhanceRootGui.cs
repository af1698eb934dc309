/*
 * Switches the enhance scene between the enhance panels and the presentation panels by alpha
 * tweens, and forwards its buttons to NEnhanceManager. Start shows the enhance group, hides the
 * present group and, at the end of the frame, creates the deck inventory used to pick materials.
 * SetTweenFade starts the cross-fade and EndFade then deactivates whichever group faded out, so
 * EndFade depends on m_Fade from the last SetTweenFade.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class NSceneEnhanceRootGui : NSceneRootGuiBase
{
	public static NSceneEnhanceRootGui sm_Instance = null;

	public UIButton m_BtnEnhance;
	public TweenAlpha[] m_EnhanceObjects;
	public TweenAlpha[] m_PresentObjects;

	public GameObject m_ResultDlg;

	private bool m_Fade;

	public GameObject m_HeroDeckInvenGuiPrefab;
	public GameObject m_HeroDeckInvenParent;

	protected override void Awake()
	{
		base.Awake();

		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		if(m_EnhanceObjects != null)
		{
			foreach(TweenAlpha alpha in m_EnhanceObjects)
			{
				alpha.gameObject.SetActive(true);
			}
		}

		if (m_PresentObjects != null)
		{
			foreach (TweenAlpha alpha in m_PresentObjects)
			{
				alpha.gameObject.SetActive(false);
			}
		}

		StartCoroutine(InitHeroDeckInven());
	}

	IEnumerator InitHeroDeckInven()
	{
		// Creates the inventory only if NHeroDeckInvenGui.sm_Instance is still null after the
		// frame ends.
		yield return new WaitForEndOfFrame();

		if(m_HeroDeckInvenGuiPrefab != null && m_HeroDeckInvenParent != null && NHeroDeckInvenGui.sm_Instance == null)
		{
			GameObject newInst = NGuiBase.AddChild(m_HeroDeckInvenParent, m_HeroDeckInvenGuiPrefab);
			if(newInst != null)
			{
				NHeroDeckInvenGui gui = newInst.GetComponent<NHeroDeckInvenGui>();
				if(gui != null)
				{
					// Top and bottom anchors are resolved against the parent once, then
					// SetAnchor(null) is applied.
					var rect = gui.GetComponent<UIRect>();
					rect.topAnchor.target	   = m_HeroDeckInvenParent.transform;
					rect.bottomAnchor.target   = m_HeroDeckInvenParent.transform;
					rect.ResetAnchors();
					rect.UpdateAnchors();
					rect.SetAnchor(null);

					// Sets the list up for material picking: sorted by grade with enhance-amp
					// cards first, the card being enhanced excluded, and locked and troop cards
					// left in.
					gui.SetPoupList(GameSort.SortTool.CardInvenMaterial);
					gui.SetFirstEnhanceAmpTopSort(true);
					gui.SetExceptMasterCard(true);
					gui.SetExceptSendGuild(true);
					gui.SetExceptSendTraining(true);
					gui.SetGroupCheck(false);
					gui.SetExceptPeriod(true);
					gui.SetExceptionTroop(false);
					gui.SetExceptLockCard(false);
					gui.SetExceptCardGuid( NSession.sm_Session.SelectCardGuid );
					gui.SetSortType(GameSort.SortType.Grade);
				}
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	public void OnClick_PreSceneStage()
	{
        if ( NEnhanceManager.sm_Instance != null )
        {
            NEnhanceManager.sm_Instance.ChangeToPreSceneStage();
        }
	}

	public void OnClick_Enhance()
	{
		if (NEnhanceManager.sm_Instance)
		{
			NEnhanceManager.sm_Instance.Enhance();
		}
	}

	/// <summary>
	/// True fades the enhance group from 1 to 0 and the present group from 0 to 1; false does the
	/// reverse. Both groups are activated, and each tween is rewound to factor 0 and re-enabled so
	/// it replays from the start.
	/// </summary>
	public void SetTweenFade( bool fade )
	{
		m_Fade = fade;

		if (m_EnhanceObjects != null)
		{
			foreach (TweenAlpha alpha in m_EnhanceObjects)
			{
				alpha.gameObject.SetActive(true);

				alpha.from = m_Fade ? 1.0f : 0.0f;
				alpha.to = m_Fade ? 0.0f : 1.0f;
				alpha.tweenFactor = 0.0f;

				alpha.enabled = true;
			}
		}

		if (m_PresentObjects != null)
		{
			foreach (TweenAlpha alpha in m_PresentObjects)
			{
				alpha.gameObject.SetActive(true);

				alpha.from = m_Fade ? 0.0f : 1.0f;
				alpha.to = m_Fade ? 1.0f : 0.0f;
				alpha.tweenFactor = 0.0f;

				alpha.enabled = true;
			}
		}
	}

	/// <summary>
	/// With m_Fade true the enhance group is deactivated and the present group stays active; false
	/// does the opposite.
	/// </summary>
	public void EndFade()
	{
		if (m_EnhanceObjects != null)
		{
			foreach (TweenAlpha alpha in m_EnhanceObjects)
			{
				alpha.gameObject.SetActive(!m_Fade);
			}
		}

		if (m_PresentObjects != null)
		{
			foreach (TweenAlpha alpha in m_PresentObjects)
			{
				alpha.gameObject.SetActive(m_Fade);
			}
		}
	}

	/// <summary>
	/// Does nothing unless both the base manager instance and m_ResultDlg are set.
	/// </summary>
	public void PushResultDlg()
	{
		if (NManagerBase.sm_BaseInstance != null && m_ResultDlg != null)
		{
			NManagerBase.sm_BaseInstance.PushDialog(m_ResultDlg);
		}
	}

	public void OnClick_Help()
	{
		NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_ComingSoon"), null, string.Empty);
	}
}
