// Stand-in for the iOS keychain plug-in (KeyChainBinding): one entry kept in memory, stored as "<safeKey>|<data>" under a uuid.
public class KeyChainBinding
{
	internal static string s_Uuid, s_Value;

	public static void SetKeyChainData(string uuid, string value)
	{
		s_Uuid = uuid;
		s_Value = value;
	}

	public static void GetKeyChainData(out string uuid, out string safeKey, out string data)
	{
		uuid = s_Uuid;
		safeKey = null;
		data = null;
		if (s_Value == null) return;
		int bar = s_Value.IndexOf('|');
		safeKey = bar < 0 ? s_Value : s_Value.Substring(0, bar);
		data = bar < 0 ? null : s_Value.Substring(bar + 1);
	}
}
