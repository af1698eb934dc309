/*
 * Empty virtual hook that NCallbackWebviewAnchor calls after a widget re-anchors.
 */
using UnityEngine;

public class NAnchorFrame : MonoBehaviour
{
	public virtual void OnAnchor(UIWidget widget)
	{
	}
}
