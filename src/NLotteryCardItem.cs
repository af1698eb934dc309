/*
 * Handles an item card on the lottery screen. While enabled it listens to EasyTouch. A touch
 * released on this object outside a cutscene opens the card once, rotates it toward m_FaceRot
 * frame by frame and reports it through OnNotify_LotteryItemTouch.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;


public class NLotteryCardItem : NUpdateItemInfo
{
	private bool m_OpenClicked = false;
	private bool m_RotateProc = false;
		
	public bool OpenClicked
	{
		get { return m_OpenClicked; }
	}

	public Quaternion m_FaceRot;
    public Renderer m_CardRenderer;

    void Start()
    {
    }

    void OnEnable()
    {
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;
    }
	
	/// <summary>
	/// Unsubscribing on both disable and destroy stops a hidden or destroyed card from getting
	/// global touch events. Removing an absent handler does nothing.
	/// </summary>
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
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;
    }

    // Update is called once per frame
    void Update()
    {
		if(m_RotateProc)
        {
            float speed = 180f;
            // Each frame's step is 180 times the frame time, and turning stops once RotateTowards
            // returns true.
            if(NUtil.RotateTowards(this.transform, m_FaceRot, speed * Time.deltaTime))
            {
                m_RotateProc = false;
            }
        }
    }
		
	private void On_TouchStart(Gesture gesture)
	{
        if (gesture.pickedObject == this.gameObject)
		{
           
		}
	}
		
	private void On_TouchDown(Gesture gesture)
    {
        if (gesture.pickedObject == this.gameObject)
        {
          
        }
    }
		
	private void On_TouchUp(Gesture gesture)
    {
		if(NLotteryManager.sm_Instance != null && NLotteryManager.sm_Instance.m_CutScene != null && NLotteryManager.sm_Instance.m_CutScene.IsPlaying)
		{
			// 컷씬 재생중에는 터치를 막는다.
			return;
		}

        if (gesture.pickedObject == this.gameObject)
        {
            // A card already opened ignores touches, so the sound and notification fire once.
            if (m_OpenClicked)
                return;

            OpenLotteryCard();

            if (NLotteryManager.sm_Instance != null)
            {
                NLotteryManager.sm_Instance.PlayCardOpenSound();
                NLotteryManager.sm_Instance.OnNotify_LotteryItemTouch(this);
            }
        }
    }

    public void OpenLotteryCard()
    {
        if (m_OpenClicked)
            return;

        // Setting the flag first makes repeated calls do nothing. A direct call opens the card
        // without the sound or notification.
        m_OpenClicked = true;
        m_RotateProc = true;
    }
}
