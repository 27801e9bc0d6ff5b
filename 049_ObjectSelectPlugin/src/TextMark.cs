/*
 * Draws highlight backgrounds and underlines for character ranges of a linked Text as a separate
 * UI mesh. Ranges live in two MarkInfo lists keyed by their exact begin and end pair. Every set or
 * unset call marks vertices dirty, and OnPopulateMesh rebuilds quads for all entries from the
 * Text's cached TextGenerator. SetText must run before any range is added, because mesh generation
 * reads m_text. Update copies the Text's anchoredPosition each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextMark : MaskableGraphic
{
	/// <summary>
	/// begin and end are inclusive visible-character indices in either order; the mesh generators
	/// swap them when begin is larger.
	/// </summary>
	public class MarkInfo
	{
		public int begin;
		public int end;
		public Color color;
	}

	private List<MarkInfo> m_listHighlightInfo = new List<MarkInfo>();
	private Text m_text;
	private List<MarkInfo> m_listUnderlineInfo = new List<MarkInfo>();
	// 下划线高度相对行高的比例
	protected const float LINE_WIDTH_RATIO = 0.06f;

	protected override void Awake()
	{
		rectTransform.anchoredPosition = Vector2.zero;
	}

	public void SetText(Text text)
	{
		m_text = text;
	}

	void Update()
	{
		ProcessPosition();
	}

	/// <summary>
	/// 设置背景高亮显示区域
	/// </summary>
	/// <param name="nBegin"></param>
	/// <param name="nEnd"></param>
	public void SetBgColor(int nBegin, int nEnd, Color color)
	{
		// A range equal on both ends to an existing entry only changes its color. Overlapping but
		// unequal ranges are stored separately and drawn over each other.
		bool isFind = false;
		foreach (MarkInfo item in m_listHighlightInfo)
		{
			if (nBegin == item.begin && nEnd == item.end)
			{
				item.color = color;
				isFind = true;
				break;
			}
		}

		if (isFind == false)
		{
			var info = new MarkInfo();
			info.begin = nBegin;
			info.end = nEnd;
			info.color = color;
			m_listHighlightInfo.Add(info);
		}

		SetVerticesDirty();
	}

	/// <summary>
	/// Removes only the first entry with exactly this begin and end; a range that merely overlaps
	/// stays.
	/// </summary>
	public void UnBgColor(int nBegin, int nEnd)
	{
		for (int i = 0; i < m_listHighlightInfo.Count; i++)
		{
			MarkInfo item = m_listHighlightInfo[i];
			if (nBegin == item.begin && nEnd == item.end)
			{
				m_listHighlightInfo.RemoveAt(i);
				break;
			}
		}

		SetVerticesDirty();
	}

	public void UnBgColor()
	{
		m_listHighlightInfo.Clear();
		SetVerticesDirty();
	}

	/// <summary>
	/// 设置下划线
	/// </summary>
	/// <param name="nBegin"></param>
	/// <param name="nEnd"></param>
	public void SetUnderline(int nBegin, int nEnd, Color color)
	{
		bool isFind = false;
		foreach (MarkInfo item in m_listUnderlineInfo)
		{
			if (nBegin == item.begin && nEnd == item.end)
			{
				item.color = color;
				isFind = true;
				break;
			}
		}

		if (isFind == false)
		{
			var info = new MarkInfo();
			info.begin = nBegin;
			info.end = nEnd;
			info.color = color;
			m_listUnderlineInfo.Add(info);
		}

		SetVerticesDirty();
	}

	public void UnUnderline(int nBegin, int nEnd)
	{
		for (int i = 0; i < m_listUnderlineInfo.Count; i++)
		{
			MarkInfo item = m_listUnderlineInfo[i];
			if (nBegin == item.begin && nEnd == item.end)
			{
				m_listUnderlineInfo.RemoveAt(i);
				break;
			}
		}

		SetVerticesDirty();
	}

	public void UnUnderline()
	{
		m_listUnderlineInfo.Clear();
		SetVerticesDirty();
	}

	/// <summary>
	/// 更新内容
	/// </summary>
	public void UpdateShow()
	{
		SetVerticesDirty();
	}

	protected override void OnPopulateMesh(VertexHelper vhelper)
	{
		// Highlights are added before underlines, so underline quads draw over highlight quads.
		vhelper.Clear();

		foreach (var item in m_listHighlightInfo)
		{
			GenerateHighlightMesh(vhelper, item);
		}

		foreach (var item in m_listUnderlineInfo)
		{
			GenerateUnderlineMesh(vhelper, item);
		}
	}

	private void GenerateHighlightMesh(VertexHelper vbo, MarkInfo mi)
	{
		var textGen = m_text.cachedTextGenerator;
		if (textGen == null || textGen.lineCount <= 0)
			return;

		int startChar = mi.begin;
		int endChar = mi.end;
		if (startChar > endChar)
		{
			int temp = startChar;
			startChar = endChar;
			endChar = temp;
		}

		// 计算之前的不可见字符
		var invisiableCharCount = 0;
		// The bound grows with each zero-width character found, converting the visible start into
		// a generator index. With widths 5, 0, 5 and startChar 1, the loop stops at j 2, giving
		// startCharIdx 2.
		for (int j = 0; j < startChar + invisiableCharCount && j < textGen.characterCount; ++j)
		{
			if (textGen.characters[j].charWidth == 0)
				invisiableCharCount++;
		}

		var startCharIdx = startChar + invisiableCharCount;
		var currentLine = DetermineCharacterLine(startCharIdx, textGen);
		var lineEndIdx = GetLineEndPosition(textGen, currentLine);

		var vertUI = UIVertex.simpleVert;
		vertUI.uv0 = Vector2.zero;
		vertUI.color = mi.color;

		// i counts the zero-width characters seen so far, which keeps endChar + i on the generator
		// index of the range's last visible character. One quad is closed at each line end or at
		// the range end.
		for (int i = invisiableCharCount, charIdx = startCharIdx; charIdx <= endChar + i && charIdx < textGen.characterCount; ++charIdx)
		{
			var ch = textGen.characters[charIdx];

			// 统计不可见字符
			if (ch.charWidth == 0)
				++i;

			if (charIdx == lineEndIdx || charIdx == endChar + i)
			{
				// Finish the current line on a line end or reaching the end of the range.
				var startChar1 = textGen.characters[startCharIdx];
				// The quad runs from the first character's cursor to the current character's right
				// edge, and over the full line height down from topY, all divided by
				// pixelsPerUnit.
				var start = new Vector2(startChar1.cursorPos.x / m_text.pixelsPerUnit, textGen.lines[currentLine].topY / m_text.pixelsPerUnit);

				var end = new Vector2((ch.cursorPos.x + ch.charWidth) / m_text.pixelsPerUnit, start.y - (textGen.lines[currentLine].height / m_text.pixelsPerUnit));

				// An end outside the Text rect on either side is moved to its right edge.
				if (end.x > m_text.rectTransform.rect.xMax || end.x < m_text.rectTransform.rect.xMin)
				{
					end.x = m_text.rectTransform.rect.xMax;
				}

				var startIndex = vbo.currentVertCount;
				// Vertices go bottom-left, bottom-right, top-right and top-left, and the two
				// triangles below cover that rectangle.
				vertUI.position = new Vector3(start.x, end.y, 0.0f);
				vbo.AddVert(vertUI);

				vertUI.position = new Vector3(end.x, end.y, 0.0f);
				vbo.AddVert(vertUI);

				vertUI.position = new Vector3(end.x, start.y, 0.0f);
				vbo.AddVert(vertUI);

				vertUI.position = new Vector3(start.x, start.y, 0.0f);
				vbo.AddVert(vertUI);

				vbo.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
				vbo.AddTriangle(startIndex + 2, startIndex + 3, startIndex);

				// Start a new line render
				startCharIdx = charIdx + 1;
				currentLine++;
				lineEndIdx = GetLineEndPosition(textGen, currentLine);
			}
		}
	}

	private void GenerateUnderlineMesh(VertexHelper vbo, MarkInfo mi)
	{
		var textGen = m_text.cachedTextGenerator;
		if (textGen == null || textGen.lineCount <= 0)
		{
			return;
		}
		int startChar = mi.begin;
		int endChar = mi.end;
		if (startChar > endChar)
		{
			int temp = startChar;
			startChar = endChar;
			endChar = temp;
		}

		// 计算之前的不可见字符
		var invisiableCharCount = 0;
		for (int j = 0; j < startChar + invisiableCharCount && j < textGen.characterCount; ++j)
		{
			if (textGen.characters[j].charWidth == 0)
				invisiableCharCount++;
		}

		var startCharIdx = startChar + invisiableCharCount;
		var currentLine = DetermineCharacterLine(startCharIdx, textGen);
		var lineEndIdx = GetLineEndPosition(textGen, currentLine);

		var vertUI = UIVertex.simpleVert;
		vertUI.uv0 = Vector2.zero;
		vertUI.color = mi.color;

		// Thickness is 6% of the first line's height and is used for every line, so a 20-pixel
		// line gives 1.2 pixels.
		var baseLineHeight = textGen.lines[0].height * LINE_WIDTH_RATIO;
		for (int i = invisiableCharCount, charIdx = startCharIdx; charIdx <= endChar + i && charIdx < textGen.characterCount; ++charIdx)
		{
			var ch = textGen.characters[charIdx];

			// 统计不可见字符
			if (ch.charWidth == 0)
				++i;

			if (charIdx == lineEndIdx || charIdx == endChar + i)
			{
				// Finish the current line on a line end or reaching the end of the range.
				var startChar1 = textGen.characters[startCharIdx];
				// The bar's lower edge is the line bottom (topY minus height), and it extends
				// upward by the thickness.
				var start = new Vector2(startChar1.cursorPos.x / m_text.pixelsPerUnit, (textGen.lines[currentLine].topY - textGen.lines[currentLine].height + baseLineHeight) / m_text.pixelsPerUnit);

				var end = new Vector2((ch.cursorPos.x + ch.charWidth) / m_text.pixelsPerUnit, start.y - baseLineHeight / m_text.pixelsPerUnit);

				if (end.x > m_text.rectTransform.rect.xMax || end.x < m_text.rectTransform.rect.xMin)
				{
					end.x = m_text.rectTransform.rect.xMax;
				}

				var startIndex = vbo.currentVertCount;
				vertUI.position = new Vector3(start.x, end.y, 0.0f);
				vbo.AddVert(vertUI);

				vertUI.position = new Vector3(end.x, end.y, 0.0f);
				vbo.AddVert(vertUI);

				vertUI.position = new Vector3(end.x, start.y, 0.0f);
				vbo.AddVert(vertUI);

				vertUI.position = new Vector3(start.x, start.y, 0.0f);
				vbo.AddVert(vertUI);

				vbo.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
				vbo.AddTriangle(startIndex + 2, startIndex + 3, startIndex);

				// Start a new line render
				startCharIdx = charIdx + 1;
				currentLine++;
				lineEndIdx = GetLineEndPosition(textGen, currentLine);
			}
		}
	}

	/// <summary>
	/// Returns the first line whose successor starts after charPos, or the last line when none
	/// does.
	/// </summary>
	private int DetermineCharacterLine(int charPos, TextGenerator generator)
	{
		for (int i = 0; i < generator.lineCount - 1; ++i)
		{
			if (generator.lines[i + 1].startCharIdx > charPos)
				return i;
		}

		return generator.lineCount - 1;
	}

	private static int GetLineEndPosition(TextGenerator gen, int line)
	{
		line = Mathf.Max(line, 0);
		// For the last line this gives characterCount, one past the final index, so on that line
		// only the range end closes a quad. A negative line is clamped to 0.
		if (line + 1 < gen.lines.Count)
			return gen.lines[line + 1].startCharIdx - 1;
		return gen.characterCount;
	}

	/// <summary>
	/// 计算坐标
	/// </summary>
	private void ProcessPosition()
	{
		// Called from Update every frame; while no Text is linked, the position stays where Awake
		// put it.
		if (m_text)
		{
			rectTransform.anchoredPosition = m_text.rectTransform.anchoredPosition;
		}
	}
}
