using System;
using System.Text;
using tangent.tomrun.constant;

/// <summary>
/// RC4 for the cloud save text, keyed with the game's secure PlayerPrefs key. Encrypted text is Base64, so it round-
/// trips through strings; the cipher is symmetric.
/// </summary>
public static class RC4Crypt
{
	public static string EncryptRC4(string _text)
	{
		return Convert.ToBase64String(Apply(Encoding.UTF8.GetBytes(_text)));
	}

	public static string DecryptRC4(string _base64)
	{
		return Encoding.UTF8.GetString(Apply(Convert.FromBase64String(_base64)));
	}

	private static byte[] Apply(byte[] _data)
	{
		byte[] key = Encoding.UTF8.GetBytes(PlayerPrefsValue.SECURE_PLAYERPREFS_KEY);
		byte[] s = new byte[256];
		for (int i = 0; i < 256; ++i)
		{
			s[i] = (byte)i;
		}
		for (int i = 0, j = 0; i < 256; ++i)
		{
			j = (j + s[i] + key[i % key.Length]) & 0xFF;
			byte t = s[i]; s[i] = s[j]; s[j] = t;
		}

		byte[] result = new byte[_data.Length];
		for (int n = 0, i = 0, j = 0; n < _data.Length; ++n)
		{
			i = (i + 1) & 0xFF;
			j = (j + s[i]) & 0xFF;
			byte t = s[i]; s[i] = s[j]; s[j] = t;
			result[n] = (byte)(_data[n] ^ s[(s[i] + s[j]) & 0xFF]);
		}
		return result;
	}
}
