/*
 * Parses rich strings with <name ...>...</name> tags. ParseRichTag scans the brackets and pairs
 * each closing tag with the latest open one. GetOrderedTag sorts all tag positions, so
 * GetParsedString can copy only the text between them. ParseRichText cuts the same text gaps into
 * RichData, each tagged with its enclosing pairs, and ParseRichTextToNodeTree groups those records
 * into a RichNode tree by tag depth. Errors are logged through Debug.LogError instead of being
 * thrown.
 */
using Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RichTextComponent
{
    public class RichText
    {
        /// <summary>
        /// Pairs are matched by position only: a closing tag takes the most recently opened tag
        /// whatever its name, so pairs always nest. Tags are appended in closing order, inner
        /// before outer, which ParseRichData relies on. Opening tags that are never closed are
        /// dropped and stay in the output as text.
        /// </summary>
        private static List<RichTag> ParseRichTag(string resource)
        {
            // stackStr and stackIdx move together, holding each unmatched '<' or '</' and its
            // offset.
            Stack<string> stackStr = new Stack<string>();
            Stack<int> stackIdx = new Stack<int>();
            Stack<RichTag> openTags = new Stack<RichTag>();
            List<RichTag> parsedTags = new List<RichTag>();
            
            int idx = 0;
            int length = resource.Length;
            while (idx < length)
            {
                if (resource[idx] == '<')
                {
                    if (idx + 1 < length && resource[idx + 1] == '/')
                    {
                        stackStr.Push("</");
                        stackIdx.Push(idx);
                        idx += 2;
                    }
                    else
                    {
                        stackStr.Push("<");
                        stackIdx.Push(idx);
                        idx++;
                    }
                }
                else if (resource[idx] == '>')
                {
                    // A '>' with no pending '<' is left as text.
                    if (stackStr.Count > 0)
                    {
                        string tail = stackStr.Pop();
                        int index = stackIdx.Pop();
                        if (tail == "<")
                        {
                            RichTag tag = new RichTag();
                            tag.StartIdx = index;
                            tag.EndIdx = idx;
                            openTags.Push(tag);
                        }
                        else if (tail == "</")
                        {
                            // A closing tag with no open tag is discarded, so its characters stay
                            // in the stripped text.
                            if (openTags.Count > 0)
                            {
                                RichTag tag = openTags.Pop();
                                tag.suffixTag = new RichTag();
                                tag.suffixTag.StartIdx = index;
                                tag.suffixTag.EndIdx = idx;
                                tag.resource = resource;
                                // Only opening tags get resource and Parse; the suffix tag keeps
                                // offsets only.
                                tag.Parse();
                                parsedTags.Add(tag);
                            }
                        }
                    }
                    idx++;
                }
                else
                {
                    idx++;
                }
            }

            return parsedTags;
        }

        /// <summary>
        /// Flattens every pair into its opening and closing tags and sorts them by StartIdx through
        /// IQsortable. The sort is needed because parsedTags is in closing order, and the segment
        /// loops need tag positions from left to right to walk the string once.
        /// </summary>
        private static List<RichTag> GetOrderedTag(List<RichTag> parsedTags)
        {
            List<RichTag> orderedTags = new List<RichTag>();
            // sort orderedTags by Qsort
            for (int i = 0; i < parsedTags.Count; i++)
            {
                orderedTags.Add(parsedTags[i]);
                if (parsedTags[i].suffixTag != null)
                {
                    orderedTags.Add(parsedTags[i].suffixTag);
                }
            }

            if (orderedTags.Count > 1)
            {
                Qsort<RichTag>.Sort(0, orderedTags.Count - 1, orderedTags);
            }

            return orderedTags;
        }

        /// <summary>
        /// get the value which has been parsed from rich text
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        public static string GetParsedString(string resource)
        {
            // Null or empty input, and any caught exception, both return the input unchanged.
            string result = resource;
            try
            {
                if (!string.IsNullOrEmpty(resource))
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    List<RichTag> parsedTags;
                    parsedTags = ParseRichTag(resource);
                    List<RichTag> orderedTags = GetOrderedTag(parsedTags);

                    int start = 0;
                    int count;
                    // Copies the gap before each tag, then jumps past its '>'. For
                    // "<color=red>hi</color>" the tags sit at 0..10 and 13..20: the first gap is
                    // empty, the second is 11..12 ("hi"), and start ends at 21, the length.
                    for (int i = 0; i < orderedTags.Count; i++)
                    {
                        count = orderedTags[i].StartIdx - start;
                        sb.Append(resource.Substring(start, count));
                        start = orderedTags[i].EndIdx + 1;
                    }

                    if (start < resource.Length)
                    {
                        count = resource.Length - start;
                        sb.Append(resource.Substring(start, count));
                    }

                    result = sb.ToString();
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return result;
        }

        #region parse resource to data model

        /// <summary>
        /// parse rich text to a data structure
        /// </summary>
        /// <param name="resource">rich string</param>
        /// <returns> a data structure </returns>
        public static List<RichData> ParseRichText(string resource)
        {
            // Returns an empty list on empty input. On an error, the records already added are
            // returned.
            List<RichData> parsedData = new List<RichData>();
            try
            {
                if (!string.IsNullOrEmpty(resource))
                {
                    List<RichTag> parsedTags;
                    parsedTags = ParseRichTag(resource);
                    List<RichTag> orderedTags = GetOrderedTag(parsedTags);

                    int start = 0;
                    int count;
                    // Same segmentation as GetParsedString, but each gap becomes a RichData tagged
                    // with every pair that encloses it.
                    for (int i = 0; i < orderedTags.Count; i++)
                    {
                        count = orderedTags[i].StartIdx - start;
                        RichData data = new RichData();
                        data.resource = resource;
                        data.startIndex = start;
                        data.count = count;
                        data.valueText = resource.Substring(start, count);
                        ParseRichData(ref data, parsedTags);

                        start = orderedTags[i].EndIdx + 1;

                        // Empty gaps are dropped unless they lie inside a pair, so "<i></i>" still
                        // yields one empty record carrying the i tag.
                        if (!string.IsNullOrEmpty(data.valueText) || (data.tagDatas != null && data.tagDatas.Count > 0))
                        {
                            parsedData.Add(data);
                        }
                    }

                    if (start < resource.Length)
                    {
                        count = resource.Length - start;
                        RichData data = new RichData();
                        data.resource = resource;
                        data.startIndex = start;
                        data.count = count;
                        data.valueText = resource.Substring(start, count);
                        ParseRichData(ref data, parsedTags);

                        if (!string.IsNullOrEmpty(data.valueText) || (data.tagDatas != null && data.tagDatas.Count > 0))
                        {
                            parsedData.Add(data);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return parsedData;
        }

        /// <summary>
        /// Walks parsedTags backwards. Because they are stored in closing order, enclosing tags
        /// come out outermost first, so tagDatas[k] is the tag at depth k.
        /// </summary>
        private static void ParseRichData(ref RichData richData,List<RichTag> parsedTags)
        {
            for (int i = 0; i < parsedTags.Count; i++)
            {
                int idx = parsedTags.Count - i - 1;
                RichTag parsedTag = parsedTags[idx];
                if (parsedTag.WithinTag(richData.startIndex, richData.count))
                {
                    richData.tagDatas.Add(parsedTag.tagData);
                }
            }
        }
        #endregion

        #region parse resource to node tree

        /// <summary>
        /// The root node has no tag or text; its childNodes are the top-level nodes.
        /// </summary>
        public static RichNode ParseRichTextToNodeTree(string resource)
        {
            List<RichData> parsedData = ParseRichText(resource);
            List<RichNode> nodes = ParseRichDataToNodeTree(parsedData);
            RichNode tree = new RichNode();
            tree.childNodes = nodes;
            return tree;
        }

        /// <summary>
        /// Groups consecutive records by their tag at depth layerID. A record with exactly layerID
        /// tags becomes a leaf, and a run sharing the same TagData instance becomes one branch
        /// whose children are built from that run at layerID + 1. For
        /// "a&lt;color=red&gt;b&lt;i&gt;c&lt;/i&gt;&lt;/color&gt;" the records are a[], b[color],
        /// c[color,i] and an empty one [color]. Layer 0 gives leaf a and a color branch; inside
        /// that branch, b is a leaf, c forms an i branch, and the empty leaf is removed.
        /// </summary>
        private static List<RichNode> ParseRichDataToNodeTree(List<RichData> datas, int layerID = 0)
        {
            List<RichNode> richNodes = new List<RichNode>();
            TagData findTag = null;
            List<RichData> appendChilds = new List<RichData>();
            RichNode appendParent = null;
            for (int i = 0; i < datas.Count; i++)
            {
                // Records here always have at least layerID tags, since each recursion passes only
                // records that had a tag at the previous depth.
                if (layerID == datas[i].tagDatas.Count)
                {
                    // A leaf ends any open run, so the pending branch is flushed first to keep
                    // document order.
                    if (appendParent != null)
                    {
                        appendParent.tagData = findTag;
                        appendParent.childNodes = ParseRichDataToNodeTree(appendChilds, layerID + 1);
                        richNodes.Add(appendParent);
                        appendParent = null;
                        appendChilds.Clear();
                        findTag = null;
                    }

                    RichNode node = new RichNode();
                    node.leafValue = datas[i].valueText;
                    richNodes.Add(node);
                }
                else
                {
                    TagData tag = datas[i].tagDatas[layerID];
                    // Reference comparison: each tag pair owns one TagData, so two equal-looking
                    // adjacent pairs still form separate branches.
                    if (tag != findTag)
                    {
                        if (appendParent != null)
                        {
                            appendParent.tagData = findTag;
                            appendParent.childNodes = ParseRichDataToNodeTree(appendChilds, layerID + 1);
                            richNodes.Add(appendParent);
                            appendParent = null;
                            appendChilds.Clear();
                            findTag = null;
                        }
                        findTag = tag;
                        appendParent = new RichNode();
                        appendChilds.Add(datas[i]);
                    }
                    else
                    {
                        appendChilds.Add(datas[i]);
                    }
                }
            }

            if (appendParent != null)
            {
                appendParent.tagData = findTag;
                appendParent.childNodes = ParseRichDataToNodeTree(appendChilds, layerID + 1);
                richNodes.Add(appendParent);
                appendParent = null;
                appendChilds.Clear();
                findTag = null;
            }

            // Drops empty text leaves but removes at most Count - 1 nodes, so a list of only empty
            // leaves keeps one. Branches are never removed, since their childNodes is always set.
            List<RichNode> removeNodes = new List<RichNode>();
            for (int i = 0; i < richNodes.Count; i++)
            {
                if (richNodes[i].childNodes == null && string.IsNullOrEmpty(richNodes[i].leafValue))
                {
                    if (removeNodes.Count < richNodes.Count - 1)
                    {
                        removeNodes.Add(richNodes[i]);
                    }
                }
            }

            for (int i = 0; i < removeNodes.Count; i++)
            {
                richNodes.Remove(removeNodes[i]);
            }

            return richNodes;
        }

        #endregion
    }
}
