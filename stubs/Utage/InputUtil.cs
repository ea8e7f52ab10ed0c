// Stands in for Utage's InputUtil; reports only what the host has set, and the host clears it after the frame.
namespace Utage
{
	public static class InputUtil
	{
		public static bool MouseRightButtonDown;
		public static bool ScrollWheelUp;
		public static bool ScrollWheelDown;
		public static bool KeyboardReturnDown;

		public static void Clear()
		{
			MouseRightButtonDown = false;
			ScrollWheelUp = false;
			ScrollWheelDown = false;
			KeyboardReturnDown = false;
		}

		public static bool IsMousceRightButtonDown() { return MouseRightButtonDown; }
		public static bool IsInputScrollWheelUp() { return ScrollWheelUp; }
		public static bool IsInputScrollWheelDown() { return ScrollWheelDown; }
		public static bool IsInputKeyboadReturnDown() { return KeyboardReturnDown; }
	}
}
