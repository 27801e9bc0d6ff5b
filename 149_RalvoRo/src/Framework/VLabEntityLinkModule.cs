using System.Collections.Generic;
using UnityEngine;

namespace VLabEntityLinkModule
{
    /// <summary>
    /// Which lab entities are linked to which (a hook holding a weight, ...): links are kept both ways, once a pair.
    /// </summary>
    public class VLabEntityLinkMgr
    {
        public static readonly VLabEntityLinkMgr instance = new VLabEntityLinkMgr();

        private readonly Dictionary<GameObject, HashSet<GameObject>> links = new Dictionary<GameObject, HashSet<GameObject>>();

        public void AddEntityLink(GameObject a, GameObject b)
        {
            if (a == null || b == null || a == b) return;
            Get(a).Add(b);
            Get(b).Add(a);
        }

        public void RemoveEntityLink(GameObject a, GameObject b)
        {
            if (a == null || b == null) return;
            Get(a).Remove(b);
            Get(b).Remove(a);
        }

        private HashSet<GameObject> Get(GameObject go)
        {
            HashSet<GameObject> set;
            if (!links.TryGetValue(go, out set)) links[go] = set = new HashSet<GameObject>();
            return set;
        }
    }
}
