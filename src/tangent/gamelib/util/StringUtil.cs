using System;
using System.Globalization;

namespace tangent.gamelib.util
{
	public static class StringUtil
	{
		/// <summary>
		/// "0,2,-1,5" gives {0, 2, -1, 5}; empty entries are skipped.
		/// </summary>
		public static int[] ConvertStrListToIntArray(string _strList)
		{
			string[] arrStr = _strList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			int[] arrInt = new int[arrStr.Length];
			for (int i = 0; i < arrStr.Length; ++i)
			{
				// A non-numeric entry throws FormatException and one outside int range throws
				// OverflowException; spaces around a number are allowed.
				arrInt[i] = int.Parse(arrStr[i], CultureInfo.InvariantCulture);
			}
			return arrInt;
		}
	}
}
