// Stands in for Unity Standard Assets' DepthOfField image effect (renderer-side): a plain holder of
// its settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class DepthOfField : MonoBehaviour
	{
		public enum BlurType { DiscBlur, DX11 }
		public enum BlurSampleCount { Low, Medium, High }

		public Shader dofHdrShader;
		public Transform focalTransform;
		public float focalLength = 10f;
		public float focalSize = 0.05f;
		public float aperture = 0.5f;
		public float maxBlurSize = 2f;
		public float foregroundOverlap = 1f;
		public bool highResolution;
		public bool nearBlur;
		public BlurType blurType = BlurType.DiscBlur;
		public BlurSampleCount blurSampleCount = BlurSampleCount.High;
	}
}
