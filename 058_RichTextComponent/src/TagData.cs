/*
 * TagData is the parsed content of one tag pair. It is stored on RichTag and referenced from
 * RichData and RichNode. Subclasses per TagType read their attributes from the tag body through
 * RichUtil.GetTagData. The base keeps only the type and ignores headString, which is the whole
 * text between the brackets, name included.
 */
using System.Collections.Generic;

namespace RichTextComponent
{
    public class TagData
    {
        public TagType type;

        public TagData(TagType type,string headString)
        {
            this.type = type;
        }

        /// <summary>
        /// Used by RichData.ToString and by the tester's tree dump.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[ {0} ]", type);
        }
    }

    #region attr

    public class Tag_a : TagData
    {
        public string href;

        public Tag_a(TagType type, string headString) : base(type, headString)
        {
            // For a href="x" the dictionary holds href→"x" with quotes, which are then stripped to
            // x. Key matching ignores case and stops at the first match.
            Dictionary<string, string> dic = RichUtil.GetTagData(headString, "=");
            foreach (KeyValuePair<string, string> kv in dic)
            {
                if (kv.Key.ToLower() == "href")
                {
                    href = kv.Value;
                    //去除引号
                    if (href.StartsWith("\"") && href.EndsWith("\""))
                    {
                        href = href.Substring(1, href.Length - 2);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Shows href next to the type, e.g. "[ a href:x ]".
        /// </summary>
        public override string ToString()
        {
            return string.Format("[ {0} href:{1} ]",type, href);
        }
    }

    public class Tag_bd : TagData
    {
        public Tag_bd(TagType type, string headString) : base(type, headString)
        {
        }
    }

    public class Tag_button : TagData
    {
        public Tag_button(TagType type, string headString) : base(type, headString)
        {
        }
    }

    public class Tag_color : TagData
    {
        public string color;

        public Tag_color(TagType type, string headString) : base(type, headString)
        {
            Dictionary<string, string> dic = RichUtil.GetTagData(headString, "=");
            foreach (KeyValuePair<string, string> kv in dic)
            {
                if (kv.Key.ToLower() == "color")
                {
                    // Kept verbatim, quotes included, since only Tag_a strips them.
                    color = kv.Value;
                    break;
                }
            }
        }

        public override string ToString()
        {
            return string.Format("[ {0} {1} ]", type, color);
        }
    }

    public class Tag_i : TagData
    {
        public Tag_i(TagType type, string headString) : base(type, headString)
        {
        }
    }

    public class Tag_li : TagData
    {
        public Tag_li(TagType type, string headString) : base(type, headString)
        {
        }
    }

    /// <summary>
    /// Built by TagDataFactory for any type it has no case for, including none.
    /// </summary>
    public class Tag_none : TagData
    {
        public Tag_none(TagType type, string headString) : base(type, headString)
        {
        }
    }

    public class Tag_size : TagData
    {
        public int size;

        public Tag_size(TagType type, string headString) : base(type, headString)
        {
            Dictionary<string, string> dic = RichUtil.GetTagData(headString, "=");
            foreach (KeyValuePair<string, string> kv in dic)
            {
                if (kv.Key.ToLower() == "size")
                {
                    // A value that is not an integer leaves size at 0, as TryParse writes its
                    // default on failure.
                    int.TryParse(kv.Value, out size);
                    break;
                }
            }
        }
    }

    public class Tag_ul : TagData
    {
        public Tag_ul(TagType type, string headString) : base(type, headString)
        {
        }
    }

    #endregion

}
