/*
 * Instantiates the UI prefab for a style. Each prefab is fetched from ABLoader once and cached in
 * a static map that every creator shares.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AudioFactory
{
    internal class AudioPlayerViewCreator : IAudioPlayerViewCreator
    {
        private static readonly Dictionary<AudioPlayerStyle, GameObject> Style2Prefab =
            new Dictionary<AudioPlayerStyle, GameObject>();
        
        public GameObject Create()
        {
            return Create(AudioPlayerStyle.Complex);
        }

        public GameObject Create(AudioPlayerStyle style)
        {
            if (!Style2Prefab.ContainsKey(style))
            {
                var prefab = ABLoader.GetStyleObject(style);
                // A missing prefab throws and is not cached, so a later call asks ABLoader again.
                if (!prefab)
                {
                    throw new Exception("Load Prefab Exception");
                }
                Style2Prefab.Add(style,prefab);
            }

            return UnityEngine.Object.Instantiate(Style2Prefab[style]);
        }
    }
}
