/*
 * Extension methods on a Unity UI Text map between a local pointer position and character indices,
 * using the Text's cached TextGenerator. Pointer input is multiplied by the canvas scaleFactor
 * before it is compared with generator lines and characters, and positions are divided by it on
 * the way out. A hit is found in two steps: GetLineIndex picks the line by y, then the positional
 * GetCharIndex scans that line by x. Indices taken or returned by the public methods count only
 * characters of nonzero width, so the helpers convert between visible and generator indices.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI; 

namespace ObjectSelectPlugin.Utils
{
	public static class RichTextUtils
	{
		/// <summary>
		/// Gives 0 for a point above the first line. It gives GetVisibleCount for a point below the
		/// last line or when no character matches. Otherwise it returns the hit's generator index
		/// minus the zero-width characters up to and including it.
		/// </summary>
		public static int GetCaretPosition(this Text text, Vector2 localMousePos)
		{
			if (text == null)
			{
				throw new Exception("Text is null");
			}
			TextGenerator textGen = text.cachedTextGenerator;

			if (textGen == null || textGen.lineCount == 0)
			{
				return 0;
			}

			// 转换比例 为文本当前的比例
			localMousePos = text.canvas.scaleFactor * localMousePos;

			var lineIndex = GetLineIndex(textGen, localMousePos);
			// 点击没有内容地方
			if (lineIndex == -1)
			{
				return 0;
			}
			// 点击空白处 返回最后一个
			if (lineIndex == -2)
			{
				return GetVisibleCount(textGen);
			}
			var startIndex = GetStartIndex(textGen, lineIndex);
			var endIndex = GetEndIndex(textGen, lineIndex);

			int invisibleCharCount = 0;
			var globalCharIndex = GetCharIndex(textGen, localMousePos, startIndex, endIndex, ref invisibleCharCount);
			// 如果返回-1，则表明在所有行中找不到符合的字符
			if (globalCharIndex == -1)
			{
				return GetVisibleCount(textGen);
			}
			// 全局的字符索引，减去不可见字符的数量，才是当前行的字符的索引
			return globalCharIndex - invisibleCharCount;
		}

		/// <summary>
		/// Counts zero-width characters from index 0 on, but tests x only from startIndex. It
		/// returns the first character whose left edge lies right of the pointer or whose span
		/// contains it, and returns endIndex when the pointer is past the line. For example,
		/// characters at x 0, 10 and 20 of width 10 give 2 for x 25 and endIndex for x 35.
		/// </summary>
		private static int GetCharIndex(TextGenerator textGen, Vector2 localMousePos, int startIndex, int endIndex, ref int invisiableCount)
		{
			invisiableCount = 0;
			for (int i = 0; i < textGen.characterCount; ++i)
			{
				var ch = textGen.characters[i];
				if (ch.charWidth == 0)
				{
					invisiableCount++;
				}

				if (startIndex <= i)
				{
					var x = ch.cursorPos.x;
					if (localMousePos.x < x || localMousePos.x >= x &&
						localMousePos.x < x + ch.charWidth)
					{
						return i;
					}
					if (i == endIndex)
					{
						return i;
					}
				}
			}
			return -1;
		}

		// 根据点击位置，返回当前点击的行数
		private static int GetLineIndex(TextGenerator textGen, Vector2 localMousePos)
		{
			for (int i = 0; i < textGen.lineCount; ++i)
			{
				var line = textGen.lines[i];
				var hasNext = i + 1 < textGen.lineCount;
				UILineInfo next = new UILineInfo();
				if (hasNext)
				{
					next = textGen.lines[i + 1];
				}

				if (localMousePos.y > line.topY) // 当前行的上方
				{
					// 最上面一行上方
					if (i == 0) return -1;
				}
				else if (localMousePos.y < line.topY) // 当前行
				{
					if (hasNext) // 不是最后一行
					{
						if (localMousePos.y >= next.topY)
						{
							return i;
						}
					}
					else // 最后一行
					{
						if (localMousePos.y >= (line.topY - line.height))
						{
							return i;
						}
					}
				}

				// 空白处
				if (i == textGen.lineCount - 1)
				{
					return -2;
				}
			}

			// Reached only when lineCount is zero, which every caller rules out beforehand.
			return -1;
		}

		private static int GetStartIndex(TextGenerator textGen, int lineIndex)
		{
			return textGen.lines[lineIndex].startCharIdx;
		}

		/// <summary>
		/// Inclusive end: one before the next line's first character, or the final generator
		/// character for the last line.
		/// </summary>
		private static int GetEndIndex(TextGenerator textGen, int lineIndex)
		{
			// 最后一行，没有下一行
			if (lineIndex == textGen.lineCount - 1)
			{
				return textGen.characterCount - 1;
			}

			// 下一行的第一个字符索引 — 1
			return textGen.lines[lineIndex + 1].startCharIdx - 1;
		}

		/// <summary>
		/// 计算可见的文字个数才算内容长度，需要除去加粗、斜体的影响
		/// </summary>
		/// <param name="textGen"></param>
		/// <returns></returns>
		private static int GetVisibleCount(TextGenerator textGen)
		{
			if (textGen == null)
			{
				return 0;
			}

			var invisibleChartCount = 0;
			for (var i = 0; i < textGen.characterCount; ++i)
			{
				if (textGen.characters[i].charWidth == 0)
				{
					invisibleChartCount++;
				}
			}

			// Yields the nonzero-width count minus one, the visible index of the last visible
			// character. Five characters with one of zero width give 3, and an empty generator
			// gives -1.
			return textGen.characterCount - invisibleChartCount - 1;
		}

		/// <summary>
		/// 判断点是否在文本内
		/// </summary>
		/// <param name="pos"></param>
		/// <returns></returns>
		public static bool IsOverlayText(this Text text, Vector2 localMousePos)
		{
			if (text == null)
			{
				throw new Exception("Text is null");
			}
			// GetLocalCorners fills bottom-left, top-left, top-right and bottom-right, so corners
			// 0 and 2 are the minimum and maximum. The test is strict, so a point on an edge
			// counts as outside, and no scaleFactor is applied.
			var corners = new Vector3[4];
			text.rectTransform.GetLocalCorners(corners);

			// 判断坐标是否在文本内
			if (localMousePos.x > corners[0].x && localMousePos.x < corners[2].x &&
				localMousePos.y > corners[0].y && localMousePos.y < corners[2].y)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 返回包括不可见字符的索引
		/// </summary>
		/// <param name="textGen"></param>
		/// <param name="visiableCharIndex">排除不可见字符的索引</param>
		/// <returns></returns>
		private static int GetCharIndex(TextGenerator textGen, int visiableCharIndex)
		{
			// Starting at -1 gives the first visible character index 0. With widths 5, 0, 5, 5,
			// visible index 2 maps to generator index 3, and an index past the last visible
			// character gives -1.
			int index = -1;
			for (int i = 0; i < textGen.characterCount; ++i)
			{
				if (textGen.characters[i].charWidth != 0)
				{
					index++;
					if (index == visiableCharIndex)
					{
						return i;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// 返回文本框内的某个位置相对于文本框的位置
		/// </summary>
		/// <param name="charIndex">排除不可见字符的索引</param>
		/// <param name="pos"></param>
		/// <returns></returns>
		public static bool GetCharacterPos(this Text text, int charIndex, out Vector2 pos)
		{
			if (text == null)
			{
				throw new Exception("Text is null");
			}
			pos = Vector2.zero;

			TextGenerator genenerator = text.cachedTextGenerator;

			if (genenerator == null || genenerator.lineCount == 0)
			{
				return false;
			}

			var globalCharIndex = GetCharIndex(genenerator, charIndex);
			if (globalCharIndex == -1)
			{
				return false;
			}
			if (text.canvas == null)
			{
				return false;
			}

			// Index times 4 plus 3 takes the fourth of the four vertices the generator emits per
			// character, scaled back to local units.
			pos = genenerator.verts[globalCharIndex * 4 + 3].position / text.canvas.scaleFactor;
			return true;
		}

		/// <summary>
		/// 返回 文本框内 某一部分的大小
		/// </summary>
		/// <param name="charIndex">排除不可见字符的索引</param>
		/// <param name="size"></param>
		/// <returns></returns>
		public static bool GetCharacterSize(this Text text, int charIndex, out Vector2 size)
		{
			if (text == null)
			{
				throw new Exception("Text is null");
			}

			size = Vector2.zero;

			TextGenerator textGen = text.cachedTextGenerator;

			if (textGen == null || textGen.lineCount == 0)
			{
				return false;
			}

			var globalCharIndex = GetCharIndex(textGen, charIndex);
			if (globalCharIndex == -1)
			{
				return false;
			}

			if (text.canvas == null)
			{
				return false;
			}

			UILineInfo lineInfo;
			// Width comes from the character info and height from its line, both divided by the
			// canvas scaleFactor.
			var ch = textGen.characters[globalCharIndex];
			if (GetLine(textGen, globalCharIndex, out lineInfo))
			{
				size = new Vector2(ch.charWidth, lineInfo.height) / text.canvas.scaleFactor;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the line before the first line whose startCharIdx exceeds charIndex. When the
		/// loop arrives at the last line, it returns that line without testing its start. lineInfo
		/// is a default UILineInfo whenever the result is false.
		/// </summary>
		private static bool GetLine(TextGenerator textGen, int charIndex, out UILineInfo lineInfo)
		{
			lineInfo = new UILineInfo();

			// 索引不能为负
			if (textGen == null || charIndex < 0 || textGen.lines == null)
			{
				return false;
			}
			// 索引不能超出范围
			if (charIndex >= textGen.characterCount)
			{
				return false;
			}

			for (var i = 0; i < textGen.lines.Count; ++i)
			{
				var curLine = textGen.lines[i];
				if (i + 1 == textGen.lines.Count)
				{
					lineInfo = textGen.lines[i];
					return true;
				}
				if (curLine.startCharIdx > charIndex)
				{
					lineInfo = textGen.lines[i - 1];
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 返回文本框内的某个位置相对于文本框的位置
		/// </summary>
		/// <param name="pos"></param>
		/// <returns></returns>
		public static bool GetCharacterPos(this Text text, Vector2 localMousePos, out Vector2 pos)
		{
			if (text == null)
			{
				throw new Exception("Text is null");
			}
			pos = Vector2.zero;

			TextGenerator textGen = text.cachedTextGenerator;

			if (textGen == null || textGen.lineCount == 0)
			{
				return false;
			}
			// 转换比例 为文本当前的比例
			localMousePos = text.canvas.scaleFactor * localMousePos;

			var lineIndex = GetLineIndex(textGen, localMousePos);
			// 点击没有内容地方
			if (lineIndex == -1 || lineIndex == -2)
			{
				return false;
			}
			var startIndex = GetStartIndex(textGen, lineIndex);
			var endIndex = GetEndIndex(textGen, lineIndex);

			int invisibleCharCount = 0;
			var globalCharIndex = GetCharIndex(textGen, localMousePos, startIndex, endIndex, ref invisibleCharCount);
			// 如果返回-1，则表明在所有行中找不到符合的字符
			if (globalCharIndex == -1)
			{
				return false;
			}
			if (text.canvas == null)
			{
				return false;
			}

			// The vertex belongs to the generator index of the hit, not to a visible index as in
			// the int overload.
			pos = textGen.verts[globalCharIndex * 4 + 3].position / text.canvas.scaleFactor;
			return true;
		}

		/// <summary>
		/// 返回文本框内某个区域的大小
		/// </summary>
		/// <param name="localMousePos"></param>
		/// <param name="size"></param>
		/// <returns></returns>
		public static bool GetCharacterSize(this Text text, Vector2 localMousePos, out Vector2 size)
		{
			if (text == null)
			{
				throw new Exception("Text is null");
			}

			size = Vector2.zero;

			TextGenerator textGen = text.cachedTextGenerator;

			if (textGen == null || textGen.lineCount == 0)
			{
				return false;
			}

			// Like the other pointer methods, the position is multiplied by scaleFactor
			// before the line lookup.
			localMousePos = text.canvas.scaleFactor * localMousePos;
			var lineIndex = GetLineIndex(textGen, localMousePos);
			// 点击没有内容地方
			if (lineIndex == -1 || lineIndex == -2)
			{
				return false;
			}
			var startIndex = GetStartIndex(textGen, lineIndex);
			var endIndex = GetEndIndex(textGen, lineIndex);

			int invisibleCharCount = 0;
			var globalCharIndex = GetCharIndex(textGen, localMousePos, startIndex, endIndex, ref invisibleCharCount);
			// 如果返回-1，则表明在所有行中找不到符合的字符
			if (globalCharIndex == -1)
			{
				return false;
			}
			if (text.canvas == null)
			{
				return false;
			}

			// Size is the hit character's second vertex minus its fourth, so its signs follow the
			// generator's vertex order.
			var leftUpPos = textGen.verts[globalCharIndex * 4 + 1].position / text.canvas.scaleFactor;
			var rightDwonPos = textGen.verts[globalCharIndex * 4 + 3].position / text.canvas.scaleFactor;

			size = leftUpPos - rightDwonPos;
			return true;
		}

		/// <summary>
		/// 无富文本的 内容
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static string PlainText(this Text text)
		{
			if (text == null)
			{
				throw new Exception("Text is null");
			}
			string value = text.text;

			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			// Singleline lets the lazy match span newlines, so whole script and style blocks go
			// before the general tag pass.
			value = Regex.Replace(value, @"(\<script(.+?)\</script\>)|(\<style(.+?)\</style\>)", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);

			Regex r = new Regex(@"</?[^>]*>", RegexOptions.IgnoreCase);
			// The matches come from the string as it was before this loop, and each tag found is
			// removed everywhere in value. So "<b>Hi</b> there " becomes "Hi</b> there ", then "Hi
			// there ", and Trim gives "Hi there".
			for (Match m = r.Match(value); m.Success; m = m.NextMatch())
			{
				value = value.Replace(m.Groups[0].ToString(), "");
			}
			return value.Trim();
		}
	}
}
