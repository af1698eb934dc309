// Stands in for NGUI's UIDragScrollView: forwards drags on a widget to a scroll view. Here it holds the view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
