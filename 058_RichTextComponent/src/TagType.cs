/*
 * Tag names that RichTag.Parse recognises. They must stay lowercase to match, and none marks an
 * unrecognised name.
 */
namespace RichTextComponent
{
    public enum TagType
    {
        none = -1,
        color = 0,
        li = 1,
        button = 2,
        a = 3,
        ul = 4,
        size = 5,
        bd = 6,
        i = 7,
    }

    public enum TagAttrType
    {
        singleItem = 0,
        singleContainer = 1,
        rangeContainer = 2,
    }
}
