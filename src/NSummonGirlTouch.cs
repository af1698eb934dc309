/*
 * Plays a shake animation and the summon-shop intro voice when this object is tapped through
 * EasyTouch. It subscribes on enable and unsubscribes on both disable and destroy; removing a
 * handler that is already gone does nothing.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class NSummonGirlTouch : MonoBehaviour
{
	public Animator		m_Animator		= null;

	// Use this for initialization
	void Start ()
	{
	}

	void OnEnable()
	{
		EasyTouch.On_SimpleTap	+= On_SimpleTap;
	}

	void Update()
	{
	}

	void OnDisable()
	{
		UnsubscribeEvent();
	}

	void OnDestroy()
	{
		UnsubscribeEvent();
	}

	void UnsubscribeEvent()
	{
		EasyTouch.On_SimpleTap	-= On_SimpleTap;
	}

	private void On_SimpleTap(Gesture gesture)
	{
		if (gesture.pickedObject != gameObject)
			return;

		if (m_Animator == null)
			return;

		// The shake needs at least the A-grade mileage, while the voice plays whenever the manager
		// exists.
		if( null != NUserInstance.sm_Instance && NUserInstance.sm_Instance.Mileage >= NConstantsCS.Shop_Mileage.A_Grade_Mileage )
		{
			m_Animator.SetInteger("skill_Idx", 1);
			m_Animator.Play("shake", 0, 0.0f);
		}

		if( null != NSummonShopManager.sm_Instance )
		{
			NSummonShopManager.sm_Instance.PlayIntroVoice();
		}
	}
}
