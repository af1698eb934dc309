/*
 * After each NGUI re-anchor in play mode, notifies any NAnchorFrame on the same GameObject.
 */
using UnityEngine;

public class NCallbackWebviewAnchor : UIWidget
{
	protected override void OnAnchor()
	{
		base.OnAnchor();
		if(Application.isPlaying)
		{
			NAnchorFrame af = this.GetComponent<NAnchorFrame>();
			if(af != null)
			{
            	af.OnAnchor( this );
			}
		}
	}
}
