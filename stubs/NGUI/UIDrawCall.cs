// Stands in for NGUI's UIDrawCall (the batched mesh of a panel). Here only its Clipping kinds, used by UIPanel.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}
