// The harness every test uses: a fresh process's state before each test, the example's scenes, and helpers to drive them.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Reflection;
using System.Reflection.Emit;
using Example;
using StandIn;
using UnityEngine;
using Xunit;
using tangent.tomrun.ui.lobby;
using tangent.tomrun.ui.popup;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TomRun.Tests
{
	public abstract class GameTest : IDisposable
	{
		readonly StringWriter output = new StringWriter();
		readonly Commands commands;

		protected GameTest()
		{
			Fresh(typeof(HostSettings));
			HostSettings.DataPath = Directory.CreateTempSubdirectory("tomrun-").FullName;
			Engine.LogToConsole = false;
			Relaunch();
			commands = new Commands(output);
		}

		public void Dispose() => Directory.Delete(HostSettings.DataPath, true);

		// A new process on the same device: the engine and every static of the game start over; saved data and settings stay.
		protected static void Relaunch()
		{
			Engine.Reset();
			Fresh(typeof(SharedData).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToArray());
			Scenes.Register();
		}

		// Every static field back to its default, then the static initializers run again (called from IL: on .NET 10
		// TypeInitializer.Invoke does nothing once the type is initialized).
		static void Fresh(params Type[] types)
		{
			foreach (var type in types)
				foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			foreach (var cctor in types.Select(t => t.TypeInitializer).Where(c => c != null))
			{
				var call = new DynamicMethod("cctor", null, Type.EmptyTypes, cctor.Module, true);
				var il = call.GetILGenerator();
				il.Emit(OpCodes.Call, cctor);
				il.Emit(OpCodes.Ret);
				call.Invoke(null, null);
			}
		}

		protected static void Start() => Engine.Start(Scenes.First);

		// Runs frames until the condition holds (true) or the cap is reached (false).
		protected static bool RunUntil(Func<bool> condition, int maxFrames = 600)
		{
			for (int i = 0; i < maxFrames && !condition(); i++) Engine.Frame();
			return condition();
		}

		protected static bool InLobby => LobbyUIManager.Instance && LobbyUIManager.Instance.i_cvsLobby.activeInHierarchy
			&& InGameManager.Instance && InGameManager.Instance.GetState() == InGameManager.STATE.LOBBY;

		protected static void BootToLobby()
		{
			Start();
			Assert.True(RunUntil(() => InLobby), "no lobby; errors: " + string.Join("\n", Engine.Errors));
		}

		// The settings' restart, as its button does, until the new lobby is up.
		protected void RestartToLobby()
		{
			var popups = PopupManager.Instance;
			Run("call Setting.ReStart");
			Assert.True(RunUntil(() => InLobby && PopupManager.Instance != popups));
		}

		// A host command (as typed at the host's prompt); returns what it printed.
		protected string Run(string command)
		{
			output.GetStringBuilder().Clear();
			commands.Run(command);
			return output.ToString();
		}

		// The texts on screen, one "path: text" a line.
		protected string Screen => Run("show");

		protected static T Live<T>(int index = 0) where T : Component => (T)Commands.Find(typeof(T).FullName, index);

		// A web server on 127.0.0.1 (a free port) that gets every request of the game; answer gives the body.
		protected static HttpListener Serve(Func<HttpListenerContext, byte[]> answer)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			HostSettings.ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var server = new HttpListener { Prefixes = { HostSettings.ServerUrl + "/" } };
			server.Start();
			Task.Run(() =>
			{
				while (server.IsListening)
				{
					var context = server.GetContext();
					context.Response.OutputStream.Write(answer(context));
					context.Response.Close();
				}
			});
			return server;
		}

		protected static string[] Exceptions => Engine.Errors.Where(e => e.Contains("Exception:")).ToArray();
	}
}
