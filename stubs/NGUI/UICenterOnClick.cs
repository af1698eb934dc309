// Stands in for NGUI's UICenterOnClick: a child of a UICenterOnChild that a click centers on (used by prefabs,
// e.g. the chat channel wheels of NPanelChannelWindow). Here a click calls the parent's CenterOn with this child.
using UnityEngine;

public class UICenterOnClick : MonoBehaviour
{
	public void OnClick()
	{
		UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		if (center != null) center.CenterOn(transform);
	}
}
