/*
 * Static helpers for the hierarchy tree view: converting grouped view nodes into an editor config
 * tree, listing node ids, trimming a string to a GB2312 byte budget, deep-copying group lists and
 * filtering by keyword. Conversion walks each group's root and recurses through ChildNodes.
 * Filtering first deep-copies the groups, so pruning never touches the caller's trees. It then
 * prunes each copy in place, keeps groups with surviving content, moves groups that contain an
 * exact name match to the front, and renumbers Index. Copying rests on a reflection-based field
 * copy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewCommonFunc
    {

        /// <summary>
        /// Each group with Data becomes one root in treeviewRootList, in list order. The root's
        /// index is overwritten with the group's Index rather than the root node's own Index.
        /// Groups with null Data, or whose root converts to null, are skipped.
        /// </summary>
        public static VLEditorConfig ConvertTreeview2EditorConfig(List<VLTreeViewGroupNode> nodeList)
        {
            VLEditorConfig editorConfig = new VLEditorConfig();
            editorConfig.treeviewRootList = new List<VLEditorTreeviewNode>();

            VLTreeViewGroupNode groupNode = null;
            for (int i = 0; i < nodeList.Count; i++)
            {
                groupNode = nodeList[i];
                if (groupNode.Data != null)
                {
                    VLEditorTreeviewNode editorNode = ConvertViewNode2EditorNode(groupNode.Data);
                    if (editorNode != null)
                    {
                        editorNode.index = groupNode.Index;
                        AssignChildren2EditorNode(groupNode.Data, editorNode);
                        editorConfig.treeviewRootList.Add(editorNode);
                    }
                }
            }

            return editorConfig;
        }

        /// <summary>
        /// Appends converted children in order. A child that converts to null is dropped together
        /// with its whole subtree, because recursion only continues below converted children.
        /// </summary>
        static void AssignChildren2EditorNode(VLTreeViewNodeBase viewNode, VLEditorTreeviewNode editorNode)
        {
            VLTreeViewNodeBase childViewNode = null;
            VLEditorTreeviewNode childEditorNode = null;

            if (viewNode.ChildNodes != null)
            {
                for (int i = 0; i < viewNode.ChildNodes.Count; i++)
                {
                    childViewNode = viewNode.ChildNodes[i];
                    childEditorNode = ConvertViewNode2EditorNode(childViewNode);
                    if (childEditorNode != null)
                    {
                        editorNode.childrenList.Add(childEditorNode);
                        AssignChildren2EditorNode(childViewNode, childEditorNode);
                    }
                }
            }
        }

        /// <summary>
        /// The data node type is tested before the folder type; any other node type yields null.
        /// </summary>
        static VLEditorTreeviewNode ConvertViewNode2EditorNode(VLTreeViewNodeBase viewNode)
        {
            if (viewNode is VLTreeViewDataNode)
            {
                return ConvertViewDataNode2EditorNode(viewNode as VLTreeViewDataNode);
            }
            else if (viewNode is VLTreeViewFolderNode)
            {
                return ConvertViewFolderNode2EditorNode(viewNode as VLTreeViewFolderNode);
            }

            return null;
        }

        static VLEditorTreeviewNode ConvertViewDataNode2EditorNode(VLTreeViewDataNode viewNode)
        {
            VLEditorTreeviewNode editorNode = null;

            // Copies the node's identity, position and state flags. childrenList starts empty and
            // is filled later by AssignChildren2EditorNode.
            editorNode = new VLEditorTreeviewNode()
            {
                type = VLEditorTreeViewDefine.TYPE_OBJECT,
                guid = viewNode.Guid,
                id = viewNode.Id,
                oldId = viewNode.OldId,
                index = viewNode.Index,
                name = viewNode.Name,
                isExpand = viewNode.IsExpand,
                isHide = viewNode.IsHide,
                canHide = viewNode.CanHide,
                isLock = viewNode.IsLock,
                hideLock = viewNode.HideLock,
                childrenList = new List<VLEditorTreeviewNode>()
            };

            return editorNode;
        }

        static VLEditorTreeviewNode ConvertViewFolderNode2EditorNode(VLTreeViewFolderNode viewNode)
        {
            VLEditorTreeviewNode editorNode = null;

            // Uses the same field mapping as the data node case and differs only in the
            // TYPE_FOLDER tag.
            editorNode = new VLEditorTreeviewNode()
            {
                type = VLEditorTreeViewDefine.TYPE_FOLDER,
                guid = viewNode.Guid,
                id = viewNode.Id,
                oldId = viewNode.OldId,
                index = viewNode.Index,
                name = viewNode.Name,
                isExpand = viewNode.IsExpand,
                isHide = viewNode.IsHide,
                canHide = viewNode.CanHide,
                isLock = viewNode.IsLock,
                hideLock = viewNode.HideLock,
                childrenList = new List<VLEditorTreeviewNode>()
            };

            return editorNode;
        }

        /// <summary>
        /// TreeView node list convert string list
        /// </summary>
        /// <param name="nodes">Nodes.</param>
        public static List<string> TreeViewNode2StringList(List<VLTreeViewNodeBase> nodes)
        {
            // The result keeps the input order, with one Id per node.
            List<string> nodeStrList = new List<string>();

            for (int i = 0; i < nodes.Count; i++)
            {
                nodeStrList.Add(nodes[i].Id);
            }

            return nodeStrList;
        }

        /// <summary>
        /// Keeps leading characters while their running GB2312 byte count stays within toCount, so
        /// two-byte characters count double, and appends more when text was cut. For "abc" with
        /// toCount 2, the result is "ab" plus more. For "a中b" with toCount 2, the two-byte
        /// character raises charLength to 3 and is not appended, and the result is "a" plus more.
        /// </summary>
        public static string GetLimitLengthString(string str, int toCount, string more)
        {
            int charLength = 0;
            string reString = "";
            if (str == null) return "";
            char[] tempCharArray = str.ToCharArray();
            int index = 0;
            for (index = 0; index < tempCharArray.Length && toCount > charLength; index++)
            {
                // Each character is encoded on its own to measure its byte width.
                StringBuilder ss = new StringBuilder();
                ss.Append(tempCharArray[index]);
                byte[] gb2312 = Encoding.GetEncoding("GB2312").GetBytes(ss.ToString());
                charLength += gb2312.Length;

                if (charLength <= toCount)
                {
                    reString += tempCharArray[index].ToString();
                }
            }
            // The first case means the budget was filled exactly with characters left over. The
            // second means the last counted character overran the budget by one byte and was left
            // out.
            if ((toCount == charLength && index < tempCharArray.Length) || (toCount == charLength - 1))
            {
                reString += more;
            }
            return reString;
        }
        
        /// <summary>
        /// Each group is shallow-copied and then its Data is replaced with a deep copy. The
        /// returned trees can therefore be pruned without changing src. A null src returns an empty
        /// list.
        /// </summary>
        public static List<VLTreeViewGroupNode> DeepCopyGroupNodeList(List<VLTreeViewGroupNode> src)
        {
            List<VLTreeViewGroupNode> dest = new List<VLTreeViewGroupNode>();
            if (src != null)
            {
                for (int i = 0; i < src.Count; i++)
                {
                    VLTreeViewGroupNode destNode = Copy(src[i]);
                    destNode.Data = DeepCopyNode(src[i].Data);
                    dest.Add(destNode);
                }
            }
            
            return dest;
        }

        static VLTreeViewNodeBase DeepCopyNode(VLTreeViewNodeBase src)
        {
            if (src == null) return null;
            
            // Makes a shallow copy first, then replaces ChildNodes with a fresh list of recursive
            // copies, so no child list is shared with src.
            VLTreeViewNodeBase dest = Copy(src);
            if(src.ChildNodes != null)
            {
                dest.ChildNodes = new List<VLTreeViewNodeBase>();
                for(int i=0;i< src.ChildNodes.Count; i++)
                {
                    dest.ChildNodes.Add(DeepCopyNode(src.ChildNodes[i]));
                }
            }

            return dest;
        }
        
        /// <summary>
        /// Creates a new instance of the runtime type, which needs a public parameterless
        /// constructor. It then copies every field value, so reference fields still point at the
        /// same objects. A field whose SetValue throws is silently left at its default.
        /// </summary>
        public static T Copy<T>(T obj)
        {            
            object retval = Activator.CreateInstance(obj.GetType());
            FieldInfo[] fieldInfo = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            foreach (FieldInfo fi in fieldInfo)
            {
                try
                {
                    fi.SetValue(retval, fi.GetValue(obj));
                }
                catch { }
            }
            return (T)retval;
        }

        /// <summary>
        /// 深拷贝应该在I层进行，A层不处理拷贝问题
        /// 这个思路是错误的，还是希望先把整个A层的数据解耦，再来考虑这个问题
        /// </summary>
        /// <param name="src"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static List<VLTreeViewGroupNode> FilterGroups(List<VLTreeViewGroupNode> src, string keyword)
        {
            List<VLTreeViewGroupNode> dest = DeepCopyGroupNodeList(src);
            List<VLTreeViewGroupNode> retGroups = new List<VLTreeViewGroupNode>();
            VLTreeViewGroupNode groupNode = null;
            // insertIndex counts the groups already placed at the front because they contain an
            // exact name match. Each new exact-match group goes right after them, and other groups
            // go to the end. For example, A (partial), B (exact) and C (exact) end up as B, C, A.
            int insertIndex = 0;

            for (int i = 0; i < dest.Count; i++)
            {
                bool isEqual = false;
                groupNode = dest[i];
                // isEqual is reset for each group. It becomes true if any visited node, including
                // ones later pruned, has a Name equal to keyword.
                FilterGroup(groupNode, keyword, ref isEqual);
                if(groupNode.Data!=null)
                {
                    // A group survives if its root still has children after pruning or if the root
                    // itself matches.
                    if((groupNode.Data.ChildNodes != null && groupNode.Data.ChildNodes.Count > 0) || MatchKeyword(groupNode.Data, keyword))
                    {
                        if (retGroups.Count == 0)
                        {

                            retGroups.Add(groupNode);
                        }
                        else
                        {
                            if (isEqual)
                            {
                                retGroups.Insert(insertIndex, groupNode);
                            }
                            else
                            {
                                retGroups.Insert(retGroups.Count, groupNode);
                            }
                        }
                        if (isEqual)
                        {
                            insertIndex++;
                        }
                    }
                }
            }

            // Index is renumbered to the filtered position.
            for (int i= 0; i < retGroups.Count; i++)
            {
                retGroups[i].Index = i;
            }

            return retGroups;
        }

        /// <summary>
        /// 遍历每个group进行筛选
        /// </summary>
        /// <param name="group"></param>
        /// <param name="keyword"></param>
        private static void FilterGroup(VLTreeViewGroupNode group,string keyword,ref bool isEqual)
        {
            if (group.Data != null)
            {
                FilterNodes(group.Data, keyword, ref isEqual);
            }
        }

        /// <summary>
        /// 遍历每个node进行筛选，所有的筛选策略在这里决定
        /// </summary>
        /// <param name="node"></param>
        /// <param name="keyword"></param>
        private static bool FilterNodes(VLTreeViewNodeBase node, string keyword,ref bool isEqual)
        {
            // Returns true when the node matches or any child survives. Children are visited from
            // last to first, so removing one does not shift the ones still to visit.
            bool ret = false;
            if (!isEqual)
            {
                isEqual = node.Name == keyword;
            }
            if (node.ChildNodes != null && node.ChildNodes.Count > 0)
            {
                VLTreeViewNodeBase childNode = null;
                for (int i = node.ChildNodes.Count-1; i >= 0; i--)
                {
                    childNode = node.ChildNodes[i];
                    // A child that returns false has already lost all its own children, so the
                    // empty-children check below holds and the child is removed.
                    if (!FilterNodes(childNode, keyword, ref isEqual))
                    {
                        if (childNode.ChildNodes == null || childNode.ChildNodes.Count == 0)
                        {

                            node.ChildNodes.Remove(childNode);
                            continue;
                        }
                    }
                    ret = true;
                }
                return ret || MatchKeyword(node, keyword);
            }
            
            return MatchKeyword(node, keyword);
        }

        /// <summary>
        /// 判断node是否满足筛选条件
        /// </summary>
        /// <param name="node"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        private static bool MatchKeyword(VLTreeViewNodeBase node, string keyword)
        {
            // Fuzzy matching is left to PinyinSearch, while exact equality is tracked separately
            // through isEqual.
            return PinyinSearch.IsMatch(node.Name, keyword);
        }
    }
}
