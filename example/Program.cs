// The host program: the engine's part of starting the game. Settings come from NAME=value arguments or TOMRUN_NAME
// environment variables (see README); commands come from the file named as an argument, else from standard input.
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			// The last NAME= argument wins, so "AD=0 AD=1" gives "1"; without one, the TOMRUN_NAME
			// environment variable is read, and null means unset.
			string Get(string name) => args.LastOrDefault(a => a.StartsWith(name + "="))?.Substring(name.Length + 1) ?? Environment.GetEnvironmentVariable("TOMRUN_" + name);
			// Only "1" or "true" in any case count as true; any other given value is false, and an
			// unset name keeps the default.
			bool Flag(string name, bool value) => Get(name) is string s ? s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) : value;
			HostSettings.Internet = Flag("INTERNET", HostSettings.Internet);
			HostSettings.AdAvailable = Flag("AD", HostSettings.AdAvailable);
			HostSettings.AdRewarded = Flag("AD_REWARDED", HostSettings.AdRewarded);
			HostSettings.SignedIn = Flag("SIGNED_IN", HostSettings.SignedIn);
			// Enum names ignore case; an unset name round-trips the current value through
			// ToString.
			HostSettings.Permission = Enum.Parse<HostSettings.PermissionAnswer>(Get("PERMISSION") ?? HostSettings.Permission.ToString(), true);
			HostSettings.Language = Enum.Parse<SystemLanguage>(Get("LANGUAGE") ?? HostSettings.Language.ToString(), true);
			HostSettings.Platform = Enum.Parse<RuntimePlatform>(Get("PLATFORM") ?? HostSettings.Platform.ToString(), true);
			HostSettings.CountryCode = Get("COUNTRY") ?? HostSettings.CountryCode;
			HostSettings.ServerUrl = Get("SERVER") ?? HostSettings.ServerUrl;
			HostSettings.DataPath = Get("DATA") ?? HostSettings.DataPath;
			Engine.LogToConsole = Flag("LOG", false);

			// The first argument without '=' names the command file.
			string file = args.FirstOrDefault(a => !a.Contains('='));
			TextReader input = file != null ? new StreamReader(file) : Console.In;
			var commands = new Commands(Console.Out);
			// Scenes are registered before the engine starts at the first one.
			Scenes.Register();
			Engine.Start(Scenes.First);
			for (string line; (line = input.ReadLine()) != null;)
			{
				// Commands read from a file are echoed, so the output shows each line before its
				// result.
				if (file != null) Console.WriteLine("> " + line);
				if (!commands.Run(line)) break;
			}
			// Reached on quit or at the end of the input.
			Engine.ApplicationQuit();
		}
	}
}
