/*
 * Sorts a media path into local file or stream and gives it a display name. SupportFormat asks its
 * formats in a fixed order, local first, and takes the first one whose IsMatch is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine.UI;

namespace VideoPlayer3D
{
    public class LocalVideoFormat : ISupportFormat
    {
        private readonly List<string> _supportFormatList = new List<string>();
        public LocalVideoFormat()
        {
            _supportFormatList.Add(".mp4");
            _supportFormatList.Add(".avi");
        }
        public bool IsMatch(string path)
        {
			if (_supportFormatList.Count == 0)
				return false;

			// Paths containing a URL scheme are rejected here so that they fall through to
			// StreamingVideoFormat.
			if (path.Contains("http://") || path.Contains("rtsp://") | path.Contains("https://"))
				return false;

			// A path with no dot cannot carry an extension and is rejected.
			int index = path.LastIndexOf(".", StringComparison.Ordinal);
            if (index < 0)
                return false;
            // Lowercasing makes the check case-insensitive; for example, "Clip.MP4" gives ".mp4",
            // which matches.
            string extension = Path.GetExtension(path).ToLower();
            return _supportFormatList.Contains(extension);
        }

        public string GetFileName(string path)
        {

            FileInfo publicFileInfo = new FileInfo(path);
            return Path.GetFileName(publicFileInfo.Name);
        }
    }
    public class StreamingVideoFormat : ISupportFormat
    {
        public bool IsMatch(string path)
        {
            // The check uses Contains, so the scheme can appear anywhere in the path.
            if (path.Contains("http://") || path.Contains("rtsp://") | path.Contains("https://"))
                return true;
            return false;
        }
        public string GetFileName(string path)
        {
            // Every stream gets the same fixed label, whatever its address.
            return "在线资源";
        }
    }
    public class SupportFormat
    {
		private readonly List<ISupportFormat> _supportFormats = new List<ISupportFormat>();

		public SupportFormat()
        {
            _supportFormats.Add(new LocalVideoFormat());
            _supportFormats.Add(new StreamingVideoFormat());
        }
        /// <summary>
        /// Returns null when no format matches.
        /// </summary>
        public ISupportFormat IsMatch(string path)
        {
            return _supportFormats.FirstOrDefault(supportFormat => supportFormat.IsMatch(path));
        }
        public string GetFilePath(string path)
        {
            foreach (var supportFormat in _supportFormats)
            {
                if (supportFormat.IsMatch(path))
                {
                    return supportFormat.GetFileName(path);

                }
            }
            // Reached when no format matches, for example a local ".mkv" path.
            return string.Empty;
        }
    }
}
