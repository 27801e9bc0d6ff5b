// Part of the Unity engine stand-in: TextGenerator.verts, four vertices a laid-out character (top-left, top-right,
// bottom-right, bottom-left, as Unity orders a glyph quad), spanning the character's advance and its line's height.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class TextGenerator
    {
        public IList<UIVertex> verts
        {
            get
            {
                var list = new List<UIVertex>(m_Chars.Count * 4);
                int line = 0;
                for (int i = 0; i < m_Chars.Count; i++)
                {
                    while (line + 1 < m_Lines.Count && m_Lines[line + 1].startCharIdx <= i) line++;
                    UICharInfo ch = m_Chars[i];
                    float top = m_Lines.Count > 0 ? m_Lines[line].topY : ch.cursorPos.y;
                    float bottom = top - (m_Lines.Count > 0 ? m_Lines[line].height : 0);
                    float left = ch.cursorPos.x, right = ch.cursorPos.x + ch.charWidth;
                    list.Add(Vertex(left, top));
                    list.Add(Vertex(right, top));
                    list.Add(Vertex(right, bottom));
                    list.Add(Vertex(left, bottom));
                }
                return list;
            }
        }

        static UIVertex Vertex(float x, float y)
        {
            UIVertex v = UIVertex.simpleVert;
            v.position = new Vector3(x, y, 0f);
            return v;
        }
    }
}
