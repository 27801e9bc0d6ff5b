/*
 * Indexes the descendants of a transform by name so that UI nodes can be fetched with a name
 * string. The constructor fills the dictionary by recursing depth-first. When names repeat, the
 * first one visited is kept. The root transform itself is not indexed. Lookups return default or
 * null when a name is absent, or when Unity's null check on the stored transform fails because it
 * was destroyed.
 */
using System.Collections.Generic;
using Battlehub.UIControls;
using UnityEngine;
using UnityEngine.UI;

namespace HierarchyPlugin.HierarchyPlugin
{
    internal class VLUIBind
    {
        public Dictionary<string, Transform> dic;

        public VLUIBind(Transform tran)
        {
            dic = new Dictionary<string, Transform>();
            InitPrefabUI(tran);
        }

        /// <summary>
        /// Can be called again to add another subtree; names already in the dictionary keep their
        /// first transform.
        /// </summary>
        public void InitPrefabUI(Transform trans)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform t = trans.GetChild(i);
                // Both branches add the child, but only a child with children recurses. A parent
                // is therefore stored before its descendants.
                if (t.childCount > 0)
                {
                    if (!dic.ContainsKey(t.name))
                    {
                        dic.Add(t.name, t);
                    }
                    InitPrefabUI(t);
                }
                else if (t.childCount == 0)
                {
                    if (!dic.ContainsKey(t.name))
                    {
                        dic.Add(t.name, t);
                    }
                }
            }
        }

        public T GetComponent<T>(string nodeName)
        {
            if (dic.ContainsKey(nodeName))
            {
                Transform child = dic[nodeName];
                if(child != null)
                {
                    return child.GetComponent<T>();
                }
            }

            return default(T);
        }

        public GameObject GetGameObject(string nodeName)
        {
            if (dic.ContainsKey(nodeName))
            {
                Transform child = dic[nodeName];
                if (child != null)
                {
                    return child.gameObject;
                }
            }

            return null;
        }
    }
}
