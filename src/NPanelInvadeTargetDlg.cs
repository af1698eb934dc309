using UnityEngine;

/// <summary>
/// Placeholder component with empty Unity callbacks.
/// </summary>
public class NPanelInvadeTargetDlg : MonoBehaviour {

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
}
