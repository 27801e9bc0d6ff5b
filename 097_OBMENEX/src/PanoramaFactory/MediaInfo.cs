using System;
using UnityEngine;

namespace PanoramaFactory
{
    /// <summary>
    /// The media a panorama player plays, read from the build parameter: a JSON object
    /// {"media_type": 20, "media_layout_type": 1, "path": "...", "name": "...", "vlclib": "...", "key": "..."}
    /// (MEDIA_TYPE and MEDIA_LAYOUT_TYPE values, the file or URL, its title, the folder of the VLC libraries and the
    /// media's AES key), as 101's PanoramaWarpper writes it.
    /// </summary>
    public class MediaInfo
    {
        public MEDIA_TYPE mediaType;
        public MEDIA_LAYOUT_TYPE mediaLayoutType;
        public string path;
        public string name;
        public string vlcLib;
        public string key;

        [Serializable]
        class Param
        {
            public int media_type;
            public int media_layout_type;
            public string path;
            public string name;
            public string vlclib;
            public string key;
        }

        /// <summary>The media of a build parameter, or null when it is not such a JSON object.</summary>
        public static MediaInfo Parse(string buildParam)
        {
            if (string.IsNullOrEmpty(buildParam) || !buildParam.TrimStart().StartsWith("{"))
            {
                return null;
            }
            Param p;
            try
            {
                p = JsonUtility.FromJson<Param>(buildParam);
            }
            catch (Exception)
            {
                return null;
            }
            return new MediaInfo
            {
                mediaType = (MEDIA_TYPE)p.media_type,
                mediaLayoutType = p.media_layout_type == 0 ? MEDIA_LAYOUT_TYPE.NORMAL : (MEDIA_LAYOUT_TYPE)p.media_layout_type,
                path = p.path,
                name = p.name,
                vlcLib = p.vlclib,
                key = p.key,
            };
        }
    }
}
