// Stands in for EasyTouch's Gesture: what a touch event carries (picked object, screen position,
// movement since last frame, pinch amount).
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	public class Gesture
	{
		public GameObject pickedObject;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaPinch;
	}
}
