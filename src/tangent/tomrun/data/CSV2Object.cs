/*
 * Builds an object of type T from CSV text: the rows become a LitJson JsonData tree, which is
 * written out as JSON and read back with JsonFx. If T is an array type, every non-blank data line
 * becomes one element object; otherwise only the first data line is used. Cell values enter the
 * JSON as strings keyed by header name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using System.Text.RegularExpressions;
using JsonFx.Json;
using UnityEngine;


namespace tangent.tomrun.data
{
	public class CSV2Object
	{
		public CSV2Object()
		{ }

		public static T CreateObject<T>(string strCSV)
		{
			return GetInstance<T>(strCSV);
		}

		private static T GetInstance<T>(string strCSV)
		{
			return JsonFx.Json.JsonReader.Deserialize<T>(GetJson<T>(strCSV).ToJson());
		}

		private static string[] Lines(string strCSV)
		{
			List<string> ret = new List<string>();

			StringReader sr = new StringReader(strCSV);

			// ReadLine accepts \n, \r\n and \r endings, so the line list does not depend on the
			// text's line breaks.
			while (sr.Peek() >= 0)
			{
				string line = sr.ReadLine();
				ret.Add(line);
			}

			return ret.ToArray();
		}

		private static string[] SplitWithDoubleQuote(string str, char ch)
		{
			// Splits at the separator only where an even number of double quotes follows, keeping
			// separators inside quoted fields.
			Regex reg = new Regex(string.Format("{0}(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))", ch));
			return reg.Split(str);
		}

		private static JsonData GetJson<T>(string strCSV)
		{
			JsonData json = new JsonData();

			string[] strLines = Lines(strCSV);

			// Text with fewer than two lines, that is with no data row, returns an empty JsonData.
			if (strLines.Length > 1)
			{
				string[] header = SplitWithDoubleQuote(strLines[0], ',');

				Type myType = typeof(T);

				json["___i"] = myType.FullName;

				if (myType.IsArray)
				{
					int count = 0;

					JsonData contents = new JsonData();

					for (int l = 1; l < strLines.Length; ++l)
					{
						if (string.IsNullOrEmpty(strLines[l].Trim())) continue;

						count++;

						string[] body = SplitWithDoubleQuote(strLines[l], ',');

						JsonData tableData = new JsonData();

						if (myType.IsArray)
							tableData["___i"] = myType.GetElementType().FullName;

						for (int h = 0; h < header.Length; ++h)
						{
							string value = h < body.Length ? body[h] : null;

							// Empty and missing cells are left out, so the target's field keeps its
							// default value.
							if (!string.IsNullOrEmpty(value))
								tableData[header[h]] = value;
						}

						contents.Add(tableData);
					}

					json["count"] = count;
					json["contents"] = contents;
				}
				else
				{
					string[] body = SplitWithDoubleQuote(strLines[1], ',');

					for (int h = 0; h < header.Length; ++h)
					{
						string value = h < body.Length ? body[h] : null;

						if (!string.IsNullOrEmpty(value))
							json[header[h]] = value;
					}
				}
			}

			return json;
		}
	}
}
