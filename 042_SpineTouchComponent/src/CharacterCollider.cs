/*
 * Attaches capsule touch colliders to named bones of a character and forwards their hits to one
 * callback. On Start it takes the default data set and looks up each bone below the transform
 * named bip_root, in any case. It adds a SpineCollider to each bone found that lacks one and wires
 * it to OnSpineTouch, which calls the callback given to SetTouchEvent. HandleTouchEvent then tests
 * the colliders in list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SpineTouchComponent
{
    public class CharacterCollider : MonoBehaviour
    {
        /// <summary>
        /// Colliders in creation order. HandleTouchEvent stops at the first one the ray hits, so
        /// list order, not distance, decides which part is reported.
        /// </summary>
        [SerializeField] List<SpineCollider> spineColliderList = new List<SpineCollider>();
        /// <summary>
        /// Maps bone name to transform and is filled on the first lookup. Only the first transform
        /// found with a given name is kept.
        /// </summary>
        Dictionary<string, Transform> childDic = new Dictionary<string, Transform>();
        Action<SpineColliderData> onTouchEvent;


        void Start()
        {
            AddDefaultCharacterCollider();
        }

        public void AddDefaultCharacterCollider()
        {
            List<SpineColliderData> dataSet = SpineHelper.GetDefaultSpineDataSet();
            AddCharacterCollider(dataSet);
        }

        public void SetTouchEvent(Action<SpineColliderData> touchEvent)
        {
            this.onTouchEvent = touchEvent;
        }

        void AddCharacterCollider(List<SpineColliderData> dataSet)
        {
            for (int i = 0; i < dataSet.Count; i++)
            {
                Transform child = FindChild(dataSet[i].spineName);
                if (child != null)
                {
                    SpineCollider col = child.GetComponent<SpineCollider>();
                    // A bone that already carries a SpineCollider is left as is: it is neither
                    // re-initialised nor added to the list here.
                    if (col == null)
                    {
                        col = child.gameObject.AddComponent<SpineCollider>();
                        col.Init(dataSet[i], OnSpineTouch);
                        spineColliderList.Add(col);
                    }
                }
            }
        }

        Transform FindChild(string spineName)
        {
            // An empty map triggers one scan from the root. If no root is found, the map stays
            // empty, so every later call scans again and returns null. After a fill, the recursive
            // call goes straight to the lookup.
            if (childDic.Count == 0)
            {
                AddChildToDic(GetSpineRoot());
                if (childDic.Count == 0)
                    return null;
                return FindChild(spineName);
            }

            return GetMatchedTransform(spineName);
        }

        Transform GetSpineRoot()
        {
            string rootName = "Bip_Root".ToLower();
            // GetComponentsInChildren includes this object itself and, by default, only active
            // objects.
            Transform[] col = this.gameObject.GetComponentsInChildren<Transform>();
            for (int i = 0; i < col.Length; i++)
            {
                string subName = col[i].name.ToLower();
                if (subName == rootName)
                    return col[i];
            }

            return null;
        }

        void AddChildToDic(Transform target)
        {
            if (target != null)
            {
                Transform[] children = target.GetComponentsInChildren<Transform>();
                for (int i = 0; i < children.Length; i++)
                {
                    if (!childDic.ContainsKey(children[i].name))
                        childDic.Add(children[i].name, children[i]);
                }
            }
        }

        Transform GetMatchedTransform(string spineName)
        {
            if (childDic.ContainsKey(spineName))
                return childDic[spineName];

            // Falls back to the first key that contains the name, in dictionary enumeration order.
            // So "L Hand" would match a bone called "Bone L Hand".
            foreach (var item in childDic)
            {
                if (item.Key.Contains(spineName))
                    return item.Value;
            }

            return null;
        }

        void OnSpineTouch(SpineColliderData spineData)
        {
            if (onTouchEvent != null)
                onTouchEvent(spineData);
        }

        /// <summary>
        /// Returns true as soon as one collider is hit. Later colliders are not tested, so at most
        /// one callback fires per call.
        /// </summary>
        public bool HandleTouchEvent(Ray ray)
        {
            for (int i = 0; i < spineColliderList.Count; i++)
            {
                if (spineColliderList[i].OnTouchEvent(ray))
                    return true;
            }
            return false;
        }

    }

}
