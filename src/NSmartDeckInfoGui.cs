/*
 * Deck info panel that closes the in-game skill info popup when a press is released.
 */
using UnityEngine;

public class NSmartDeckInfoGui : NDeckInfoGui
{
	protected override void Start ()
	{
		base.Start();
	}
	
	public override void Update ()
	{
		base.Update();
	}

	private void OnPress(bool isPressed)
	{
		if ( isPressed == true )
		{
		}
		else
		{
            NInGameSkillInfoPopup.CloseInGameSkillInfoPopup();
		}
	}
}
