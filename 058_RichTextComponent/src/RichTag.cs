/*
 * Represents one opening tag found by RichText.ParseRichTag, linked through suffixTag to its
 * closing tag; both store the offsets of their '<' and '>'. Parse reads the tag name from the text
 * between the brackets and builds the TagData, and WithinTag then tells whether a text span lies
 * inside the pair.
 */
using Common;
using System;
using UnityEngine;
using RichTextComponent.TagDatas;
namespace RichTextComponent
{
    public class RichTag : IQsortable
    {
        public RichTag suffixTag;
        public int StartIdx;
        public int EndIdx;
        public string resource;
        public bool parsed = false;
        public TagType type = TagType.none;
        public TagData tagData;

        public int GetSortValue()
        {
            return StartIdx;
        }

        public void Parse()
        {
            try
            {
                string typeStr = string.Empty;
                // Body between the brackets, e.g. "color=red" for "<color=red>" at 0..10; the name
                // is its first space- or '='-separated word.
                string queryStr = resource.Substring(StartIdx + 1, EndIdx - StartIdx - 1);
                string[] splitStrings = queryStr.Split(new string[] { " ", "=" }, StringSplitOptions.RemoveEmptyEntries);
                if (splitStrings.Length > 0)
                {
                    typeStr = splitStrings[0];
                }
                Type t = typeof(TagType);
                foreach (var val in Enum.GetValues(t))
                {
                    // Enum names are lowercase, so the name matches case-insensitively. An unknown
                    // name leaves type as none and yields a Tag_none.
                    if (val.ToString() == typeStr.ToLower())
                    {
                        type = (TagType)val;
                        break;
                    }
                }
                if (type == TagType.none)
                {
                    Debug.LogError(string.Format("typeStr {0} cannot be parsed!", typeStr));
                }

                tagData = TagDataFactory.CreateTagData(type, queryStr);

                parsed = true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
           
        }

        public bool WithinTag(int index,int count)
        {
            if (parsed && suffixTag != null)
            {
                // With EndIdx 10 and suffix StartIdx 13, index 11 and count 2 give 11>10 and
                // 13<=13, so the result is true. Closing tags are never parsed, so they always
                // answer false.
                if (index > EndIdx && (index + count) <= suffixTag.StartIdx)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
