// Stand-in for UnityEngine's Input, KeyCode, Event and TouchScreenKeyboard (engine not available here): scripted input set by the host through InputFrame.
namespace UnityEngine
{
	public enum KeyCode { None, Return, Escape, BackQuote, UpArrow }

	public enum EventType { KeyDown, Repaint }

	public static class InputFrame
	{
		public static Vector3 MousePosition;
		public static bool MouseHeld, RightClick;
		public static KeyCode? Key;
		public static bool MouseUpThisFrame { get; private set; }
		internal static bool mouseDown, rightDown;
		internal static KeyCode? key;
		static bool wasHeld;

		public static void Begin()
		{
			mouseDown = MouseHeld && !wasHeld;
			MouseUpThisFrame = wasHeld && !MouseHeld;
			wasHeld = MouseHeld;
			rightDown = RightClick;
			RightClick = false;
			key = Key;
			Key = null;
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition => InputFrame.MousePosition;
		/// <summary>
		/// Buttons other than 0 and 1 always give false here, unlike Unity, which also reports the
		/// middle button.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 ? InputFrame.mouseDown : button == 1 && InputFrame.rightDown;
		/// <summary>
		/// Only one key per frame can read as pressed here, the one the host set, while Unity
		/// reports every key pressed that frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => InputFrame.key == key;
	}

	public class Event
	{
		public static Event current { get; internal set; } = new Event();
		public EventType type { get; internal set; } = EventType.Repaint;
		public KeyCode keyCode { get; internal set; }
		public bool isKey => type == EventType.KeyDown;

		public Vector2 mousePosition =>
			GUI.matrix.inverse.MultiplyPoint3x4(new Vector3(InputFrame.MousePosition.x, Screen.height - InputFrame.MousePosition.y, 0));
	}

	public enum TouchScreenKeyboardType { Default }

	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		public bool done { get; internal set; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection) => new TouchScreenKeyboard { text = text };
	}
}
