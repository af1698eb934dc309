// Stands in for Camera Path Animator's CameraPath: a renderer-side camera path authored in the
// editor. No path data can be built here, so the path is the single point of its transform: every
// query answers that point, its forward direction and the field of view held in fov.
using UnityEngine;

public class CameraPath : MonoBehaviour
{
	public float fov = 60f;

	public float GetNearestPoint(Vector3 point, bool normalised, int refinements)
	{
		return 0f;
	}

	public Vector3 GetPathPosition(float percentage)
	{
		return transform.position;
	}

	public Vector3 GetPathDirection(float percentage)
	{
		return transform.forward;
	}

	public float GetPathFOV(float percentage)
	{
		return fov;
	}
}
