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
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}
}
