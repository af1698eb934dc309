// Stands in for NGUI's UIRoot: the top of a UI tree, which scales the screen into virtual pixels. Here the
// virtual height is manualHeight and pixelSizeAdjustment is that height over the screen height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	public int activeHeight { get { return manualHeight; } }

	public float pixelSizeAdjustment
	{
		get { return Screen.height > 0 ? (float)manualHeight / Screen.height : 1f; }
	}
}
