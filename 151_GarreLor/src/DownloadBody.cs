/*
 * Describes a resource as read from JSON: identifier and title, preview image URLs, technical file
 * entries per target, and life-cycle strings. Every nested object and list is created up front, so
 * absent keys leave empty defaults rather than null members. GetCover is the only behaviour: it
 * turns the preview URLs into one sized cover URL.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace GarreLor
{
    [System.Serializable]
    class DownloadBody
    {
        [System.Serializable]
        public class PreviewItem
        {
            public string png = string.Empty;
            public string img240 = string.Empty;
            public string thumbnail = string.Empty;

            /// <summary>
            /// Takes the first non-empty of png, img240 and thumbnail, cuts it at the first '?',
            /// then appends imageSize. For example png empty, img240 "a/b.jpg?t=1" and imageSize
            /// "&amp;size=80" give "a/b.jpg&amp;size=80". If all three are empty, that empty (or
            /// null) value is returned with no suffix.
            /// </summary>
            public string GetCover(string imageSize)
            {
                string previewImage = png;

                if (string.IsNullOrEmpty(previewImage))
                {
                    previewImage = img240;
                }

                if (string.IsNullOrEmpty(previewImage))
                {
                    previewImage = thumbnail;
                }

                if (!string.IsNullOrEmpty(previewImage))
                {
                    // Everything from the first '?' onward is dropped, so a query already on the
                    // URL is replaced by the appended suffix.
                    int index = previewImage.IndexOf("?");
                    if (index > -1)
                    {
                        previewImage = previewImage.Substring(0, index);
                    }

                    previewImage += imageSize;
                }

                return previewImage;
            }
        }

        /// <summary>
        /// Each target entry is built eagerly, so reading something like tech_info.pc.location
        /// needs no null check when that key is absent from the input.
        /// </summary>
        [System.Serializable]
        public class Tech_infoItem
        {
            [System.Serializable]
            public class Tech_infoSubItem
            {
                [System.Serializable]
                public class Requirement
                {
                    public string name = string.Empty;
                    public string value = string.Empty;
                }

                public long size;
                public bool printable;
                public string location = string.Empty;
                public string format = string.Empty;
                public string md5 = string.Empty;
                public string entry = string.Empty;
                public List<Requirement> requirements = new List<Requirement>();
            }

            public Tech_infoSubItem source = new Tech_infoSubItem();
            public Tech_infoSubItem href = new Tech_infoSubItem();
            public Tech_infoSubItem package = new Tech_infoSubItem();
            public Tech_infoSubItem pc = new Tech_infoSubItem();
            public Tech_infoSubItem pc_LOD0 = new Tech_infoSubItem();
            public Tech_infoSubItem pc_LOD1 = new Tech_infoSubItem();
            public Tech_infoSubItem pc_LOD2 = new Tech_infoSubItem();
            public Tech_infoSubItem web = new Tech_infoSubItem();
            public Tech_infoSubItem android = new Tech_infoSubItem();
            public Tech_infoSubItem android_LOD1 = new Tech_infoSubItem();
            public Tech_infoSubItem android_LOD2 = new Tech_infoSubItem();
            public Tech_infoSubItem ios = new Tech_infoSubItem();
            public Tech_infoSubItem config = new Tech_infoSubItem();
        }
        [System.Serializable]
        public class Life_cycleItem
        {
            public string version = string.Empty;
            public string last_update = string.Empty;
            public string create_time = string.Empty;
            public string status = string.Empty;
            public string creator = string.Empty;
        }
        /// <summary>
        /// Only Identifier and Title are bound to lowercase JSON keys by attribute; the other
        /// fields are matched by their own names.
        /// </summary>
        [JsonProperty("identifier")]
        public string Identifier = string.Empty;
        [JsonProperty("title")]
        public string Title = string.Empty;

        public PreviewItem preview = new PreviewItem();
        public Tech_infoItem tech_info = new Tech_infoItem();
        public Life_cycleItem life_cycle = new Life_cycleItem();
    }
}
