/*
 * Maps a TagType to its TagData subclass, passing along the whole tag body so the subclass can
 * read its attributes.
 */
using RichTextComponent;

namespace RichTextComponent.TagDatas
{
    public static class TagDataFactory
    {
        /// <summary>
        /// Called by RichTag.Parse even when the name was not recognised. Type none, like any value
        /// without a case, falls to the default and yields a Tag_none, so the result is never null.
        /// </summary>
        public static TagData CreateTagData(TagType type, string headString)
        {
            TagData tagData = null;
            switch (type)
            {
                case TagType.ul:
                    tagData = new Tag_ul(type, headString);
                    break;
                case TagType.li:
                    tagData = new Tag_li(type, headString);
                    break;
                case TagType.button:
                    tagData = new Tag_button(type, headString);
                    break;
                case TagType.a:
                    tagData = new Tag_a(type, headString);
                    break;
                case TagType.color:
                    tagData = new Tag_color(type, headString);
                    break;
                case TagType.size:
                    tagData = new Tag_size(type, headString);
                    break;
                case TagType.bd:
                    tagData = new Tag_bd(type, headString);
                    break;
                case TagType.i:
                    tagData = new Tag_i(type, headString);
                    break;
                default:
                    tagData = new Tag_none(type, headString);
                    break;
            }

            return tagData;
        }
    }
}
