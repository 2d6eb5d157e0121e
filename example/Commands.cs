// The host's typed commands: frames, calls of a live component's handler (as a button would), keys, swipes, taps, show.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using tangent.tomrun.item;
using tangent.tomrun.ui.lobby.main;

namespace Example
{
	/// <summary>
	/// Parses one text command at a time, acts on the running game through Engine, and prints
	/// results and any newly logged errors to the writer it was given.
	/// </summary>
	public class Commands
	{
		readonly TextWriter output;
		/// <summary>
		/// How many entries of Engine.Errors were already printed, so each Run prints only the
		/// errors logged since the previous call.
		/// </summary>
		int errorsShown;

		public Commands(TextWriter output) { this.output = output; }

		// Runs one command line; false once the game is over (quit typed or the game quit itself).
		public bool Run(string line)
		{
			// Empty entries are dropped, so "frames   3" still gives words[1] == "3"; a missing
			// word makes words[1] throw, and the catch below prints that as an error.
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return true;
			try
			{
				switch (words[0])
				{
					case "frames": Engine.RunFrames(int.Parse(words[1])); break;
					case "call": Call(words[1], words.Skip(2).ToArray()); break;
					// Key names ignore case, so "space" parses as KeyCode.Space; two frames run
					// after the press before the command returns.
					case "key": Engine.PressKey(Enum.Parse<KeyCode>(words[1], true)); Engine.RunFrames(2); break;
					case "swipe": Swipe(words[1]); break;
					// A tap is a pointer down and up at the screen centre with no drag between
					// them.
					case "tap": Pointer(Vector2.zero); break;
					case "show": Show(); break;
					case "quit": return false;
					default: output.WriteLine("unknown command: " + line); break;
				}
			}
			catch (Exception e) when (!(e is OutOfMemoryException))
			{
				// Methods reached by reflection wrap their exceptions in
				// TargetInvocationException, so the inner message and the first line of its stack
				// trace are printed instead of the wrapper's.
				output.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException.Message + " " + e.InnerException.StackTrace?.Split('\n')[0].Trim() : e.Message));
			}
			// Each new error is cut to its first two lines joined by a space, and equal ones are
			// merged: three identical errors print once as "log: text (x3)".
			foreach (var group in Engine.Errors.Skip(errorsShown).Select(e => string.Join(" ", e.Split('\n').Take(2).Select(l => l.Trim()))).GroupBy(e => e))
				output.WriteLine("log: " + group.Key + (group.Count() > 1 ? " (x" + group.Count() + ")" : ""));
			// Updated even when the command failed, so the next Run starts after these errors.
			errorsShown = Engine.Errors.Count;
			// Checked after the errors are printed, so the game's last messages still appear
			// before the quit notice.
			if (!Engine.QuitRequested) return true;
			output.WriteLine("the game quit");
			return false;
		}

		// Live components of the named type (or a subclass), active ones first; null when there is none.
		public static Component Find(string typeName, int index = 0)
		{
			// Walks the base-type chain, so a subclass matches its parent's short or full name;
			// the recursion ends at the null above object.
			bool Is(Type t) => t != null && (t.Name == typeName || t.FullName == typeName || Is(t.BaseType));
			// Inactive children are included, and the stable sort keeps scene order within the
			// active and the inactive group, so index 1 is the second active match; past the end
			// ElementAtOrDefault gives null.
			return Engine.RootObjects().SelectMany(root => root.GetComponentsInChildren<Component>(true))
				.Where(c => Is(c.GetType())).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).ElementAtOrDefault(index);
		}

		// "Type.Method" or "Type[n].Method" with the method's arguments; public methods only, as a button reaches them.
		void Call(string target, string[] args)
		{
			// The last dot splits off the method name, so "A.B.Run" targets type "A.B" and method
			// "Run".
			int dot = target.LastIndexOf('.');
			string typeName = target.Substring(0, dot);
			int index = 0;
			// For "List[2]", open is 4 and the substring from 5 has length 7 - 4 - 2 = 1, giving
			// index "2" and leaving the type name "List".
			if (typeName.EndsWith("]"))
			{
				int open = typeName.IndexOf('[');
				index = int.Parse(typeName.Substring(open + 1, typeName.Length - open - 2));
				typeName = typeName.Substring(0, open);
			}
			var component = Find(typeName, index) ?? throw new ArgumentException("no live " + typeName);
			// Overloads are tried in reflection order; the first whose parameters accept the words
			// is invoked and the rest are skipped.
			foreach (var method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == target.Substring(dot + 1)))
			{
				var parameters = method.GetParameters();
				if (args.Length > parameters.Length) continue;
				object[] values;
				// Words fill the leading parameters and missing ones take their optional default;
				// a missing required one, or a word that fails to parse, sends the catch on to the
				// next overload.
				try { values = parameters.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.IsOptional ? p.DefaultValue : throw new ArgumentException()).ToArray(); }
				catch (Exception) { continue; }
				object result = method.Invoke(component, values);
				// Void methods print nothing; any other result is printed after "= ", and a null
				// result prints as just "= ".
				if (method.ReturnType != typeof(void)) output.WriteLine("= " + result);
				return;
			}
			throw new ArgumentException("no public method " + target + " taking these arguments");
		}

		static object Parse(string text, Type type)
		{
			// A component parameter is written as a type name and resolved to its first live
			// instance, active ones first.
			if (typeof(Component).IsAssignableFrom(type))
			{
				var component = Find(text) ?? throw new ArgumentException("no live " + text);
				return type == typeof(Transform) ? component.transform : component;
			}
			if (type.IsEnum) return Enum.Parse(type, text, true);
			// The invariant culture makes "1.5" parse the same under every machine locale.
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		// A swipe on the run's input, as the event system delivers a drag: down, drag past the threshold, up.
		void Swipe(string direction)
		{
			// The drag covers 100 screen units from the centre in the chosen direction.
			var d = direction switch { "left" => Vector2.left, "right" => Vector2.right, "up" => Vector2.up, "down" => Vector2.down, _ => throw new ArgumentException("swipe left|right|up|down") };
			Pointer(d * 100);
		}

		// In the lobby a touch lands on the start panel, in a run on the run's input.
		void Pointer(Vector2 move)
		{
			// When Find returns null, this member access throws, and Run reports that as an error.
			var target = ((TomInGameInputManager)Find(nameof(TomInGameInputManager))).i_eventTrigger.gameObject;
			// The lobby target replaces the run's input only while the lobby object is active in
			// the hierarchy.
			if (Find(nameof(LobbyMain)) is LobbyMain lobby && lobby.gameObject.activeInHierarchy)
				target = lobby.i_rtfmPanelStart.gameObject;
			var start = new Vector2(Screen.width / 2, Screen.height / 2);
			// Each event gets its own PointerEventData; the drag is sent only for a nonzero move.
			ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current) { position = start }, ExecuteEvents.pointerDownHandler);
			if (move != Vector2.zero)
				ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current) { position = start + move, delta = move }, ExecuteEvents.dragHandler);
			ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current) { position = start + move }, ExecuteEvents.pointerUpHandler);
		}

		void Show()
		{
			output.Write("scene " + SceneManager.GetActiveScene().name);
			if (InGameManager.Instance)
				output.Write($", state {InGameManager.Instance.GetState()}, coins {Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN)}, peanuts {Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT)}");
			// Runner and track details are printed only while the state is PLAYING and a runner is
			// found.
			if (InGameManager.Instance && InGameManager.Instance.GetState() == InGameManager.STATE.PLAYING && Find(nameof(TomRunnerController)) is TomRunnerController runner)
			{
				output.Write($", runner at {runner.GetPlatformPos()} (lane, height, distance) {(runner.isDead ? "dead" : runner.running ? "running" : "waiting")} {runner.m_movingType} {runner.GetJumpType()}, {DynamicPlatform.Instance.m_PatternType} track ahead:");
				// Starting at the runner's z, each row found at z + d is printed once, then d
				// moves 0.1 past that row's start. With the runner at 100 and a row at 104, the
				// loop prints "+4" and resumes at 104.1, stopping when d reaches 35 or no row is
				// returned.
				for (float z = runner.GetPlatformPos().z, d = 0; d < 35 && DynamicPlatform.Instance.GetPlatformObject(z + d) is PlatformBuilder.PlatformObject row; d = row.m_z - z + 0.1f)
					output.Write($" +{row.m_z - z:0} [{string.Join("|", row.m_objectsName)}]");
				// Every tunnel gate controller in the scene is listed with its distance ahead of
				// the runner and its openGateIndex less one.
				foreach (var gates in UnityEngine.Object.FindObjectsOfType<TunnelGatesControler>())
					output.Write($", tunnel gate at +{gates.GetComponent<PlatformNode>().GetMin().z - runner.GetPlatformPos().z:0} open in lane {gates.openGateIndex - 1}");
			}
			output.WriteLine();
			foreach (var url in Engine.OpenedUrls) output.WriteLine("opened " + url);
			foreach (var ad in GoogleMobileAds.Api.MobileAds.Shown) output.WriteLine("ad shown: " + ad);
			if (Social.Active is GooglePlayGames.PlayGamesPlatform games)
				output.WriteLine($"platform: signed in {games.localUser.authenticated}, progress [{string.Join(" ", games.Progress)}], scores [{string.Join(" ", games.Scores)}], shown [{string.Join(" ", games.ShownUI)}]");
			// Without the include-inactive flag, only Texts on active objects are listed, each
			// with its full path and with line breaks shown as " / ".
			foreach (var text in Engine.RootObjects().SelectMany(root => root.GetComponentsInChildren<Text>()).Where(t => t.text != ""))
				output.WriteLine(Path(text.transform) + ": " + text.text.Replace("\n", " / "));
		}

		/// <summary>
		/// Builds the path from the root down, for example "LobbyCanvas/Main/Level".
		/// </summary>
		public static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
