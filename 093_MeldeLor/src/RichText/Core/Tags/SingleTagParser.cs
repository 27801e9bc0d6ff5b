/*
 * Reads one tag that starts with '<' into a tag name and key=value attributes without allocating
 * substrings: each part is stored as an index and length into the parsed text. Parse must succeed
 * before IsTag, HasAttribute or GetAttributeValue are used, because they read the stored text and
 * spans, and every Parse call replaces them.
 */
using RichText.Core.Fnt;
using System.Collections.Generic;

namespace RichText.Core.Tags
{
    public class SingleTagParser
    {
        /// <summary>
        /// Span into _text: Index is the first character, Length the number of characters.
        /// </summary>
        public struct DeString
        {
            public int Index;
            public int Length;
        }
        public struct TagValue
        {
            public DeString Key;
            public DeString Value;
        }


        /// <summary>
        /// Characters taken by the tag, from '&lt;' to the first following '&gt;' inclusive;
        /// "&lt;b&gt;" gives 3.
        /// </summary>
        public int Length { get; private set; }

        private string _text;

        private DeString _tag;
        private readonly List<TagValue> _attributes = new List<TagValue>();

        public bool Parse(string text, int index)
        {
            var cnt=text.Length;
            // At least three characters from index are needed, room for '<', one name character
            // and '>'.
            if (text[index] != '<'||index+3>cnt) return false;

            var j = text.IndexOf('>', index);
            if (j == -1) return false;//没有匹配的右标签

            _text = text;
            Length = j - index + 1;

            var end = j;
            _attributes.Clear();

            // Skips whitespace after '<', then the name runs to the next whitespace or '>'; "<quad
            // name=a size=2>" gives name "quad", but "<size=20>" gives the whole "size=20" as the
            // name.
            var i = IteratorTo(false, index+1, end);
            var x = IteratorTo(true, i, end);
            _tag = new DeString {Index = i, Length = x - i};

            i = IteratorTo(false, x, end);
            // Each whitespace-separated token becomes an attribute split at its first '='; tokens
            // without '=' are dropped, "key=" yields an empty value and quotes stay part of the
            // value.
            while (i != end)
            {
                var y = IteratorTo(true, i, end);
                var z = IteratorToEqual(i, y);
                if (z != y)
                {
                    var key = new DeString { Index = i, Length = z - i };
                    var value = new DeString { Index = z + 1, Length = y - z - 1 };
                    _attributes.Add(new TagValue { Key = key, Value = value });
                }
                i = IteratorTo(false, y, end);
            }
            
            return true;
        }

        /// <summary>
        /// Returns the first index in [start, end) whose IsSpace result matches whiteSpace, or end
        /// when none does.
        /// </summary>
        private int IteratorTo(bool whiteSpace,int start, int end)
        {
            for (var i = start; i < end; i++)
            {
                var spa = _text[i].IsSpace();
                if ( (!whiteSpace && !spa) || (whiteSpace && spa)) return i;
            }
            return end;
        }

        private int IteratorToEqual(int start, int end)
        {
            for (var i = start; i < end; i++)
            {
                if (_text[i] == '=') return i;
            }
            return end;
        }

        /// <summary>
        /// Case-sensitive, character-by-character comparison against the name span.
        /// </summary>
        public bool IsTag(string tag)
        {
            if (string.IsNullOrEmpty(tag)) return false;
            if (tag.Length != _tag.Length) return false;
            for (int i = 0; i < _tag.Length; i++)
            {
                if (_text[_tag.Index + i] != tag[i]) return false;
            }
            return true;
        }

        public bool HasAttribute(string attri)
        {
            if (string.IsNullOrEmpty(attri)) return false;

            for (var i = 0; i < _attributes.Count; i++)
            {
                var attributeKeyInfo = _attributes[i].Key;
                if (attri.Length != attributeKeyInfo.Length)
                    continue;
                int j = 0;
                for (; j < attri.Length; j++)
                {
                    if (_text[attributeKeyInfo.Index + j] != attri[j])
                    {
                        break;
                    }
                }
                if (j == attri.Length)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a missing key; with duplicate keys the first match is
        /// returned.
        /// </summary>
        public string GetAttributeValue(string attri)
        {
            if (!HasAttribute(attri)) throw new KeyNotFoundException(attri);

            for (var i = 0; i < _attributes.Count; i++)
            {
                var attributeInfo = _attributes[i];
                var attributeKeyInfo = _attributes[i].Key;
                if (attri.Length != attributeKeyInfo.Length)
                    continue;
                var j = 0;
                for (; j < attri.Length; j++)
                {
                    if (_text[attributeKeyInfo.Index + j] != attri[j])
                    {
                        break;
                    }
                }
                if (j != attri.Length)
                    continue;
                var attributeValueInfo = attributeInfo.Value;
                return _text.Substring(attributeValueInfo.Index, attributeValueInfo.Length);
            }
            return string.Empty;
        }
    }
}
