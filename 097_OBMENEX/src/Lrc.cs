/*
 * Parses a timed lyric file. LoadLrc reads it line by line and passes each non-empty line to
 * LrcLine.ParseLine. ParseLine splits the line into timed LrcWord entries and joins their text
 * into content. The parsed lines are kept in file order in Lrc.LineList.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 实现一行Lrc
/// </summary>
/// 
public class LrcLine
{
	public List<LrcWord> wordList = new List<LrcWord> ();

	public string content;

	//通过字符串解析一行
	public static LrcLine ParseLine(string lineStr)
	{
		//字符串格式[00:02:22,00:02:23]死[00:02:23,00:02:24]的过[00:02:24,00:02:25]程

		LrcLine result = new LrcLine ();
		// With the format above, "[00:02:22,00:02:23]死" becomes the piece "00:02:22,00:02:23]死",
		// which is split on ']' into the time pair and the word. Text before the first '[' is
		// dropped, as are pieces whose two times do not both parse.
		string[] words = lineStr.Split (new char[]{ '[' });
		StringBuilder sb = new StringBuilder ();

		for (int i = 0; i < words.Length; i++) 
		{
			string[] keyValues = words [i].Split (new char[]{ ']' });
			if (keyValues.Length > 1)
			{
				string[] timeArray = keyValues [0].Split (new char[]{ ',' });
				if (timeArray.Length > 1)
				{
					long beginTime = 0, endTime = 0;


					bool beginParsed = TryParseTime (timeArray [0], out beginTime);
					bool endParsed = TryParseTime (timeArray [1], out endTime);

					if (beginParsed == true && endParsed == true) 
					{

						result.wordList.Add (new LrcWord(beginTime, endTime, keyValues[1]));
						sb.Append (keyValues [1]);
					}
				}
			}

		}
		result.content = sb.ToString ();
		return result;
	}

	//解析时间变为毫秒数
	public static bool TryParseTime(string timeStr, out long result)
	{
		//00:02:25
		bool ret = false;
		result = 0;
		// Returns false, leaving result at 0, unless the first three ':'-separated fields all
		// parse as integers. Any extra fields are ignored.
		string[] timeArray = timeStr.Split(new char[] { ':' });
		if (timeArray.Length > 2)
		{
			int H = 0, M = 0, S = 0;
			if (int.TryParse(timeArray[0], out H) && int.TryParse(timeArray[1], out M) && int.TryParse(timeArray[2], out S))
			{
				M += H * 60;
				S += M * 1000;
				result = S;
				ret = true;
			}
		}

		return ret;
	}


}


public class LrcWord
{
	public LrcWord(long _begin, long _end, string _word)
	{
		beginTime = _begin;
		endTime = _end;
		wordStr = _word;
	}

	public long beginTime = 0;

	public long endTime = 0;

	public string wordStr = "";
}

/// <summary>
/// 维护全部字幕行
/// </summary>
public class Lrc 
{


	/// <summary>
	/// A missing file yields an Lrc with no lines. The stream shares read access, so other readers
	/// can open the file at the same time.
	/// </summary>
	public static Lrc LoadLrc(string configPath)
	{
		Lrc newLrc = new Lrc ();

		//串流读，避免交叉读写访问错误
		if (System.IO.File.Exists (configPath)) {
			System.IO.FileStream fs = new System.IO.FileStream (configPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
			System.IO.StreamReader sr = new System.IO.StreamReader(fs);
			//读取一行
			string lineStr = sr.ReadLine ();
			while (lineStr != null) {

				//判断如果有内容解析为一行
				if (lineStr.Length > 0)
				{	
					newLrc.LineList.Add (LrcLine.ParseLine (lineStr));
				}
				lineStr = sr.ReadLine ();
			}

			sr.Close();
			fs.Close();
		}
		return newLrc;
	}

	void Start()
	{

	}


	public List<LrcLine> LineList = new List<LrcLine> ();

}
