/*
 * Keeps a global registry of characters that accept touch and hands each ray to all of them.
 * RegisterSpineTouch must run for a character before its touches are reported.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SpineTouchComponent
{
    public class SpineTouchModule
    {
        static SpineTouchModule _instance;
        public static SpineTouchModule Instance
        {
            get
            {
                // Double-checked locking: the lock is taken only while no instance exists yet.
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                            _instance = new SpineTouchModule();
                    }
                }
                return _instance;
            }
        }

        static object locker = new object();

        List<CharacterCollider> characterColliderList = new List<CharacterCollider>();

        private SpineTouchModule()
        {
        }

        public void RegisterSpineTouch(GameObject target, Action<SpineColliderData> onTouchEvent)
        {
            CharacterCollider col = target.GetComponent<CharacterCollider>();
            if (col == null)
                col = target.AddComponent<CharacterCollider>();
            // Registering again replaces the earlier callback rather than adding a second one.
            col.SetTouchEvent(onTouchEvent);
            if (!characterColliderList.Contains(col))
                characterColliderList.Add(col);
        }

        public void HandleColliderTouchEvent(Ray ray)
        {
            for (int i = 0; i < characterColliderList.Count; i++)
            {
                // Destroyed characters stay in the list but fail Unity's null check and are
                // skipped. The return value is ignored, so several characters can each report a
                // hit from one ray.
                if (characterColliderList[i] != null && characterColliderList[i].gameObject.activeInHierarchy)
                    characterColliderList[i].HandleTouchEvent(ray);
            }
        }

    }

}
