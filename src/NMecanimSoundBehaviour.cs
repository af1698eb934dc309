/*
 * State machine behaviour whose only member is an empty constructor.
 */
using UnityEngine;

public class NMecanimSoundBehaviour : StateMachineBehaviour
{
	public NMecanimSoundBehaviour()
	{

	}
}
