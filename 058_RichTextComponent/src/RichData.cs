/*
 * Holds one run of plain text cut from a rich string, together with the tag data of every tag pair
 * that encloses it, as built by RichText.ParseRichText.
 */
using RichTextComponent.TagDatas;
using System.Collections.Generic;

namespace RichTextComponent
{
    public class RichData
    {
        public string resource;
        public int startIndex;
        public int count;
        public string valueText;

        /// <summary>
        /// Filled outermost tag first. ParseRichText keeps a record with empty text only when this
        /// list is non-empty.
        /// </summary>
        public List<TagData> tagDatas = new List<TagData>();

        public bool ContainsType(TagType type)
        {
            for (int i = 0; i < tagDatas.Count; i++)
            {
                if (tagDatas[i].type == type)
                {
                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(string.Format("{0}->",valueText));
            for (int i = 0; i < tagDatas.Count; i++)
            {
                sb.Append(tagDatas[i]+" ");
            }
            return sb.ToString();
        }
    }
}
