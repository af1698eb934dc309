/*
 * Handles a touchable hero card on the lottery screen. While enabled it listens to EasyTouch
 * events. A touch released on it while no cutscene plays opens it once: it plays a sound, notifies
 * the lottery manager and turns toward m_FaceRot frame by frame in Update. UpdateByCardInst also
 * sets the job icon from the card's job type.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;


public class NLotteryCardHero : NUpdateCardInstInfo
{
	private bool m_OpenClicked = false;
	private bool m_RotateProc = false;

    public UISprite m_JopIcon;
		
	public bool OpenClicked
	{
		get { return m_OpenClicked; }
	}

	public Quaternion m_FaceRot;
    public Renderer m_CardRenderer;
		
	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
	}
	
    void OnEnable()
    {
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchDown += On_TouchDown;
        // Handlers are removed in both OnDisable and OnDestroy, so re-enabling subscribes again
        // without duplicates.
        EasyTouch.On_TouchUp += On_TouchUp;
    }
	
	public override void OnDisable()
	{
		base.OnDisable();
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
            // Each frame's step is 180 times the frame time. Rotation stops once RotateTowards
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
            // An opened card ignores later touches, so the sound and notification fire only for
            // the first open.
            if (m_OpenClicked)
                return;

            OpenLotteryCard();

            if (NLotteryManager.sm_Instance != null)
            {
                NLotteryManager.sm_Instance.PlayCardOpenSound();
                NLotteryManager.sm_Instance.OnNotify_LotteryCardTouch(this);
            }
        }
    }

    public void OpenLotteryCard()
    {
        if (m_OpenClicked)
            return;

        // Calling this directly turns the card but plays no sound and sends no manager
        // notification.
        m_OpenClicked = true;
        m_RotateProc = true;
    }
		
	public override void UpdateByCardInst()
	{
        base.UpdateByCardInst();

        if (mCardInst != null && mCardData != null && m_JopIcon)
        {
            // The sprite name is "icon_job_" followed by the formatted m_JobType. Nothing changes
            // unless the instance, the data and the icon are all set.
            string TempName = "icon_job_{0}";
            TempName = string.Format(TempName, mCardData.m_JobType);
            m_JopIcon.spriteName = TempName;
        }
	}
}
