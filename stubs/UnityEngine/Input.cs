// Stand-in for Unity's UnityEngine.Input. This machine has no keyboard, mouse or touch screen for
// the game: everything reads as idle unless the host or a test queues keys with PressKey and
// ReleaseKey. The frame loop calls EndFrame after each frame so GetKeyDown/GetKeyUp last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

		// Host/test: the key goes down before the next frame (GetKeyDown true for that frame).
		public static void PressKey(KeyCode key)
		{
			if (s_Held.Add(key))
				s_Down.Add(key);
		}

		// Host/test: the key comes up before the next frame (GetKeyUp true for that frame).
		public static void ReleaseKey(KeyCode key)
		{
			if (s_Held.Remove(key))
				s_Up.Add(key);
		}

		// Frame loop: ends the one-frame key-down and key-up states.
		public static void EndFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
		}

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }

		// No input axes or buttons are set up here.
		public static bool GetButtonUp(string buttonName) { return false; }

		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool multiTouchEnabled { get; set; }
		// No accelerometer on this machine: the device lies flat.
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index)
		{
			throw new System.ArgumentException("Index out of bounds.");
		}
	}
}
