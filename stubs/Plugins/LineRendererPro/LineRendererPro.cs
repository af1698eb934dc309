// Stands in for LineRendererPro's LineRendererPro: a mesh line drawn through its points
// (renderer-side); here a plain holder of the points, and UpdateMesh has nothing to rebuild.
using System.Collections.Generic;
using UnityEngine;

namespace TheKnightsOfUnity.LineRendererPro
{
	public class LineRendererPro : MonoBehaviour
	{
		public struct LinePoint
		{
			public Vector3 position;
		}

		public List<LinePoint> linePoints = new List<LinePoint>();

		public void UpdateMesh()
		{
		}
	}
}
