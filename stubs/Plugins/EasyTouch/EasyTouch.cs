// Stands in for EasyTouch's EasyTouch: the touch gesture hub the game subscribes to. There is no
// touch screen here, so nothing raises these; they are public delegates so that whoever drives
// input (a test, a simulated device) can invoke them. Pinch/twist switches are only kept.
using System;

namespace HedgehogTeam.EasyTouch
{
	public class EasyTouch
	{
		public static Action<Gesture> On_TouchStart;
		public static Action<Gesture> On_TouchDown;
		public static Action<Gesture> On_TouchUp;
		public static Action<Gesture> On_SimpleTap;
		public static Action<Gesture> On_DragStart;
		public static Action<Gesture> On_Drag;
		public static Action<Gesture> On_DragEnd;
		public static Action<Gesture> On_TouchStart2Fingers;
		public static Action<Gesture> On_PinchIn;
		public static Action<Gesture> On_PinchOut;
		public static Action<Gesture> On_PinchEnd;

		private static bool s_EnablePinch = true;
		private static bool s_EnableTwist = true;

		public static void SetEnablePinch(bool enable)
		{
			s_EnablePinch = enable;
		}

		public static void SetEnableTwist(bool enable)
		{
			s_EnableTwist = enable;
		}
	}
}
