// Stands in for NGUI's UIViewport: fits a camera's rect to an area of the UI. Here it holds its source camera.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
}
