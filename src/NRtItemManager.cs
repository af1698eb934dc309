/// <summary>
/// Item manager variant that, after base start-up, runs the user's tutorial processing when a user
/// instance exists.
/// </summary>
public class NRtItemManager : NItemManager
{
    protected override void Start()
    {
        base.Start();
        if(NUserInstance.sm_Instance)
        {
            NUserInstance.sm_Instance.ProcessTutorial();
        }
    }

    protected override void Update()
    {
        base.Update();
    }
}
