// Stand-in for UnityEngine's AndroidJavaObject/AndroidJavaClass: an off-device bridge that answers the Java
// calls the game makes from StandIn.HostSettings; any other call answers default (null/0/false).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) { Answer(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return As<T>(Answer(methodName, args)); }
		public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Answer(methodName, args)); }
		public T Get<T>(string fieldName) { return As<T>(Answer(fieldName, null)); }
		public T GetStatic<T>(string fieldName) { return As<T>(Answer(fieldName, null)); }
		/// <summary>
		/// Holds no Java reference, so there is nothing to release, unlike Unity's.
		/// </summary>
		public void Dispose() { }

		static T As<T>(object value) { return value is T ? (T)value : default(T); }

		// Java's Locale.getLanguage codes for the device languages.
		static readonly Dictionary<string, string> languageCodes = new Dictionary<string, string>
		{
			{ "Korean", "ko" }, { "English", "en" }, { "Japanese", "ja" }, { "Chinese", "zh" }, { "ChineseSimplified", "zh" },
			{ "ChineseTraditional", "zh" }, { "German", "de" }, { "Italian", "it" }, { "Spanish", "es" }, { "French", "fr" },
			{ "Indonesian", "id" }, { "Portuguese", "pt" }, { "Vietnamese", "vi" }, { "Turkish", "tr" }, { "Thai", "th" },
			{ "Russian", "ru" }, { "Hindi", "hi" },
		};

		object Answer(string member, object[] args)
		{
			object arg0 = args != null && args.Length > 0 ? args[0] : null;
			switch (className + "." + member)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity":
					return new AndroidJavaObject("android.app.Activity");
				case "android.app.Activity.getSystemService":
					return "phone".Equals(arg0) ? new AndroidJavaObject("android.telephony.TelephonyManager") : null;
				case "android.telephony.TelephonyManager.getNetworkCountryIso":
					return StandIn.HostSettings.CountryCode;
				case "java.util.Locale.getDefault":
					return new AndroidJavaObject("java.util.Locale");
				case "java.util.Locale.getLanguage":
					string code;
					// Names missing from this table give "en".
					return languageCodes.TryGetValue(StandIn.HostSettings.Language.ToString(), out code) ? code : "en";
				case "android.app.Activity.getContentResolver":
					return new AndroidJavaObject("android.content.ContentResolver");
				case "android.provider.Settings$Secure.getString":
					return args.Length > 1 && "android_id".Equals(args[1]) ? StandIn.HostSettings.DeviceId : null;
				case "android.app.Activity.getPackageManager":
					return new AndroidJavaObject("android.content.pm.PackageManager");
				case "android.net.Uri.parse":
					return new AndroidJavaObject("android.net.Uri", args);
				// No other app is installed here.
				case "android.content.pm.PackageManager.getApplicationInfo":
					throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + arg0, "");
				// Any other member gives null, so default for Call<T>, where Unity throws an
				// AndroidJavaException for a Java member that does not exist.
				default:
					return null;
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message, string javaStackTrace) : base(message) { }
	}
}
