/*
 * Maps a file path's extension to Unity's AudioType, ignoring case. A path with no extension or
 * any other extension gives UNKNOWN.
 */
using System.IO;
using UnityEngine;

namespace AudioFactory
{
    /// <summary>The audio type of a file by its extension (UNKNOWN for others).</summary>
    internal static class AudioTypeUtils
    {
        public static AudioType GetAudioType(string path)
        {
            // Path.GetExtension keeps the dot, so "Song.MP3" yields ".mp3".
            switch ((Path.GetExtension(path) ?? string.Empty).ToLowerInvariant())
            {
                case ".mp3":
                    return AudioType.MPEG;
                case ".wav":
                    return AudioType.WAV;
                case ".ogg":
                    return AudioType.OGGVORBIS;
                case ".aif":
                case ".aiff":
                    return AudioType.AIFF;
                default:
                    return AudioType.UNKNOWN;
            }
        }
    }
}
