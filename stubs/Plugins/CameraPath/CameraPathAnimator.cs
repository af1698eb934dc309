// Stands in for Camera Path Animator's CameraPathAnimator: plays its path over animationTime
// seconds of game time (isPlaying until then), keeps the orientation settings it is given and the
// position Seek sets (0..1); it moves nothing itself.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
	public enum orientationModes { custom, target, followTransform }

	public orientationModes orientationMode = orientationModes.custom;
	public Transform orientationTarget;
	public Transform animationObject;
	public float animationTime = 10f;

	public bool isPlaying { get; private set; }
	private float percentage;

	public void Play()
	{
		isPlaying = true;
	}

	public void Stop()
	{
		isPlaying = false;
		percentage = 0f;
	}

	public void Seek(float value)
	{
		percentage = Mathf.Clamp01(value);
	}

	private void Update()
	{
		if (!isPlaying)
			return;
		percentage += animationTime > 0f ? Time.deltaTime / animationTime : 1f;
		if (percentage >= 1f)
		{
			percentage = 1f;
			isPlaying = false;
		}
	}
}
