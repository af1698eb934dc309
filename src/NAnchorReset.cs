/*
 * In play mode, runs NGUI anchoring once and then clears the anchor, so the widget stays where it
 * was placed.
 */
using UnityEngine;

public class NAnchorReset : UIWidget 
{
	protected override void OnAnchor ()
	{
		base.OnAnchor ();
		
		if (Application.isPlaying)
		{
			UIRect rect = GetComponent<UIRect>();
			
			if (null != rect)
			{
				rect.SetAnchor(null);
			}
		}
	}
}
