/*
 * Picks the next free number for new lab objects. It reads the JSON of registered objects from
 * LabObjectManager, strips the name prefix and parses what remains. The numbers then go to
 * GetNewNumberImpl, which returns the lowest gap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

namespace RalvoRo
{
	public class LabObjectNumberManager
	{
		public static string CalcualteNumber(string numberName)
		{
			// Only objects whose NumberName equals numberName count; e.g. "R" with NumberText "R1"
			// and "R3" gives "R2".
			List<JsonData> list = Singleton<LabObjectManager>.Instance.GetAllJsonDatas(numberName).ToList();
			int newNumber = LabObjectNumberManager.GetNewNumber(list, numberName);
			return string.Format("{0}{1}", numberName, newNumber);
		}

		public static string CalcualteObjectNumber(string objName, string typeName)
		{
			// This matches entries whose LabObjectType text equals typeName and that have an
			// ObjName. If none match, the result is objName plus 1.
			List<JsonData> list = Singleton<LabObjectManager>.Instance.FindJsonDatas((JsonData x) => x.ContainsKey("LabObjectType") && x["LabObjectType"].ToString() == typeName && x.ContainsKey("ObjName"));
			string result;
			if (list.Count <= 0)
			{
				result = objName + "1";
			}
			else
			{
				List<int> numberList = new List<int>();
				list.ForEach(delegate(JsonData x)
				{
					// Replace strips every occurrence of objName, and text that does not parse as
					// an int is ignored; e.g. "Lamp1" and "Lamp2" give "Lamp3".
					string s = (!string.IsNullOrEmpty(objName)) ? x["ObjName"].ToString().Replace(objName, "") : x["ObjName"].ToString();
					int item = 0;
					if (int.TryParse(s, out item))
					{
						numberList.Add(item);
					}
				});
				int newNumberImpl = LabObjectNumberManager.GetNewNumberImpl(numberList);
				result = objName + newNumberImpl.ToString();
			}
			return result;
		}

		private static int GetNewNumber(List<JsonData> numberTextList, string numberName)
		{
			int result;
			if (numberTextList.Count == 0)
			{
				result = 1;
			}
			else
			{
				List<int> numberList = new List<int>();
				numberTextList.ForEach(delegate(JsonData x)
				{
					// An entry without NumberText counts as number 1.
					string text = "1";
					if (x.ContainsKey("NumberText"))
					{
						text = ((!string.IsNullOrEmpty(numberName)) ? x["NumberText"].ToString().Replace(numberName, "") : x["NumberText"].ToString());
					}
					int item = 0;
					if (int.TryParse(text, out item))
					{
						numberList.Add(item);
					}
				});
				result = LabObjectNumberManager.GetNewNumberImpl(numberList);
			}
			return result;
		}

		/// <summary>
		/// Sorts the distinct numbers and returns the first gap in 1, 2, 3…; e.g. [1,2,4] gives 3,
		/// [2,3] gives 1, [1,2,3] gives 4. Duplicates such as [1,1,2] count once and give 3.
		/// </summary>
		private static int GetNewNumberImpl(List<int> numberList)
		{
			numberList = numberList.Distinct().ToList();
			numberList.Sort((int x, int y) => x.CompareTo(y));
			for (int i = 0; i < numberList.Count; i++)
			{
				if (numberList[i] != i + 1)
				{
					return i + 1;
				}
			}
			return numberList.Count + 1;
		}

		private static string GetNumberPrefixName(string NumberName)
		{
			try
			{
				// This returns the text after the first ']', or the whole name when there is none,
				// so "[A]R1" gives "R1". Any exception returns the input unchanged.
				int num = NumberName.Trim().IndexOf(']');
				string result;
				if (num < 0)
				{
					result = NumberName;
				}
				else
				{
					result = NumberName.Substring(num + 1);
				}
				return result;
			}
			catch (Exception)
			{
			}
			return NumberName;
		}

		public static string GetCompositeNumberName(string equipmentName)
		{
			return "...";
		}
	}
}
