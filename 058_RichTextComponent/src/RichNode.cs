/*
 * Tree node: a leaf carries text in leafValue, and a branch carries a tag and childNodes.
 */
using System.Collections.Generic;
using RichTextComponent.TagDatas;
using RichTextComponent;

namespace RichTextComponent
{
    public class RichNode
    {
        public string leafValue;
        public TagData tagData;
        public List<RichNode> childNodes;
    }
}
