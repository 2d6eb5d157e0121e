// Stand-in for UnityEngine's Input, KeyCode and Touch (engine not available here): fed by the host through StandIn.Engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Queued = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(),
			s_Held = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();

		internal static void Reset()
		{
			s_Queued.Clear(); s_Down.Clear(); s_Held.Clear(); s_Up.Clear();
		}

		internal static void Queue(KeyCode key) => s_Queued.Add(key);

		// Start of a frame: queued keys are down and held for this frame; last frame's held keys come up.
		internal static void Advance()
		{
			s_Up.Clear();
			s_Up.UnionWith(s_Held);
			s_Up.ExceptWith(s_Queued);
			s_Down.Clear();
			s_Down.UnionWith(s_Queued);
			s_Down.ExceptWith(s_Held);
			s_Held.Clear();
			s_Held.UnionWith(s_Queued);
			s_Queued.Clear();
		}

		public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

		// The host delivers pointer events, not touches.
		public static Touch[] touches => new Touch[0];
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		Alpha1 = 49,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323
	}

}
