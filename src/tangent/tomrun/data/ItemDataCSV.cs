/*
 * Holds an item row as raw strings and converts item ID text to ints. An ID may be an
 * ITEM_PREDEFINED_ID name or a number: "COIN" gives the enum's value, and "1234" gives 1234,
 * because Enum.Parse also accepts numeric text. Empty input is treated as "0". Text that cannot be
 * parsed logs an error, pauses the editor and yields 0.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using tangent.tomrun.item;

namespace tangent.tomrun.data
{
	public class ItemDataCSV : CSV2ClassBase
	{
		private static char[]    ITEM_ID_DELIMITER_CHAR_LIST     = new char[] { ';' };

		public string Category                   { get; private set; }
		public string ConsumePlace               { get; private set; }
		public string ID                         { get; private set; }
		public string StartingPointConsumeLimit  { get; private set; }
		public string StartingPointDisplayOrder  { get; private set; }

		public ItemDataCSV()
		{
		}

		/// <summary>
		/// Example: "A;B;;A" gives the set of A's and B's IDs, since empty entries are dropped and
		/// duplicates collapse. A null or empty input returns null, not an empty set.
		/// </summary>
		public static HashSet<int> ConvertItemIdListToHashSet(string _strIdItemList)
		{
			HashSet<int> retHashSet = null;

			if (_strIdItemList != null && _strIdItemList.Length > 0)
			{
				retHashSet = new HashSet<int>();

				string[] idItemList = _strIdItemList.Split(ITEM_ID_DELIMITER_CHAR_LIST, StringSplitOptions.RemoveEmptyEntries);

				foreach (string idItemString in idItemList)
				{
					retHashSet.Add(ConvertItemId(idItemString));
				}
			}

			return retHashSet;
		}

		public static int ConvertItemId(string _idItem)
		{
			if (string.IsNullOrEmpty(_idItem))
			{
				_idItem = "0";
			}

			int retIdItem                   = 0;
			ITEM_PREDEFINED_ID objPredefined = ITEM_PREDEFINED_ID.NULL;

			try
			{ 
				// Failures are swallowed so that text which is not an enum name can fall through
				// to the numeric path below.
				objPredefined = (ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), _idItem);
			}
			catch
			{
			}

			// Also taken when the text parsed to the NULL member itself; the numeric conversion
			// below then decides the result.
			if (objPredefined == ITEM_PREDEFINED_ID.NULL) // Not Enum
			{
				try
				{
					retIdItem = Convert.ToInt32(_idItem);
				}
				catch (Exception)
				{
					Debug.LogError("Parsing Error : " + _idItem);
					Debug.Break();
				}
			}
			else
			{
				retIdItem = (int)objPredefined;
			}
			
			return retIdItem;
		}
	}
}
