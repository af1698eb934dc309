/*
 * Skill inventory variant whose Start and Update only call the NSkillInven versions.
 */
using UnityEngine;

public class NRealTurnSkillInven : NSkillInven
{
    protected override void Start()
    {
	    base.Start ();
	}

    protected override void Update()
    {
        base.Update();
    }
}
