// Stands in for Amplify Color's AmplifyColorEffect: a camera colour-grading effect (renderer-side);
// here a plain holder of its lookup texture and blend amount.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
	public Texture LutTexture;
	public float BlendAmount;
}
