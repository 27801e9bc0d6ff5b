using UnityEngine;
using RichText.Core.Generator;

namespace RichText.InputField {
	/// <summary>
	/// Caret helpers over a populated layout; line and character indices refer to the populator's
	/// Lines and Characters lists.
	/// </summary>
	public static class TextGeneratorUtility {
		/// <summary>
		/// Determine on which line the character at position 'charPos' is placed
		/// </summary>
		public static int DetermineCharacterLine(this TextPopulator populator, int charPos) {
			// A line owns every character before the next line's start index, so the first line
			// whose successor starts past charPos is the answer.
			for (int i = 0; i < populator.LineCount - 1; ++i) {
				if (populator.Lines[i + 1].startCharIdx > charPos)
					return i;
			}
			// Positions past the last line start, including out-of-range ones, map to the last
			// line; with zero lines this yields -1.
			return populator.LineCount - 1;
		}

		/// <summary>
		/// Returns LineCount when the point lies below every line, and can return -1 when it lies
		/// above the first line, so callers must clamp.
		/// </summary>
		public static int GetUnclampedCharacterLineFromPosition(this TextPopulator populator, Vector2 pos, float pixelsPerUnit) {
			// transform y to local scale
			float y = pos.y * pixelsPerUnit;

			// For the first line this makes the leading measured from zero, so a point above line
			// 0 that is nearer the top edge returns -1.
			float lastBottomY = 0.0f;

			for (int i = 0; i < populator.LineCount; ++i) {
				float topY = populator.Lines[i].topY;
				float bottomY = topY - populator.Lines[i].height;

				// pos is somewhere in the leading above the current line
				if (y > topY) {
					// determine to which line it was closer, the previous one or the current one?
					float leading = topY - lastBottomY;
					// if it is closer to the previous line then return the previous one
					if (y > topY - 0.5f * leading)
						return i - 1;
					// Example: previous bottom 100, this top 80, leading -20 in local space; a y
					// above 90 goes to the previous line, otherwise to this one.
					return i;
				}
				// pos is within the current line
				if (y > bottomY)
					return i;

				lastBottomY = bottomY;
			}
			// Below the last line; one past the last valid index.
			return populator.LineCount;
		}

		// Returns the index of the character that would be hit when going one line up
		public static int LineUpCharacterPosition(this TextPopulator gen, int originalPos, bool goToFirstChar) {
			// Past the end of the character list the caret jumps to the very start.
			if (originalPos >= gen.Characters.Count)
				return 0;

			UICharacter originalChar = gen.Characters[originalPos];
			int originalLine = gen.DetermineCharacterLine(originalPos);

			// If we are on the first line, return first character or leave at original position
			if (originalLine <= 0)
				return goToFirstChar ? 0 : originalPos;

			// Excludes the last character of the previous line, which holds the break, so the scan
			// stops one before the current line start.
			int endCharIdx = gen.Lines[originalLine].startCharIdx - 1;

			// Picks the first character on the line above whose x is at or right of the caret's x,
			// keeping the column as close as possible.
			for (int i = gen.Lines[originalLine - 1].startCharIdx; i < endCharIdx; ++i) {
				if (gen.Characters[i].cursorPos.x >= originalChar.cursorPos.x)
					return i;
			}
			return endCharIdx;
		}

		/// <summary>
		/// Unlike going up, this checks the visible count and returns positions in terms of text
		/// length.
		/// </summary>
		public static int LineDownCharacterPosition(this TextPopulator gen, string text, int originalPos, bool goToLastChar) {
			if (originalPos >= gen.CharacterCountVisible)
				return text.Length;

			UICharacter originalChar = gen.Characters[originalPos];
			int originalLine = gen.DetermineCharacterLine(originalPos);

			// If we are on the last line, return last character or leave at original position
			if (originalLine + 1 >= gen.LineCount)
				return goToLastChar ? text.Length : originalPos;

			// The scan stops before the end position, so the end itself is the fallback when the
			// caret is right of every character below.
			var endCharIdx = gen.GetLineEndPosition(originalLine + 1);

			// Same column search as going up, on the next line.
			for (int i = gen.Lines[originalLine + 1].startCharIdx; i < endCharIdx; i++) {
				if (gen.Characters[i].cursorPos.x >= originalChar.cursorPos.x)
					return i;
			}
			return endCharIdx;
		}
	}
}
