/*
 * Describes what to download for one resource, either with platform and category strings or with
 * LOD, style and file category plus an Important flag, and an optional progress callback.
 */
using UnityEngine;

namespace GarreLor
{
    public class DownloadModel
    {
        public DownloadModel() { }
        /// <summary>
        /// Lod, Style and Category keep their enum defaults here, and Important stays false; Id is
        /// set by no constructor.
        /// </summary>
        public DownloadModel(string resourceId, string lanbeTecCategory = "",string platform = "")
        {
            this.ResourceId = resourceId;
            this.Platform = platform;
            this.LanbeTecCategory = lanbeTecCategory;
        }

        /// <summary>
        /// A request by LOD (044's), fetched with GetAssetFile(DownloadModel...); style and file category are kept with it.
        /// </summary>
        public DownloadModel(string resourceId, LODValue lod, ResStyle style, FileCategory category, bool important)
        {
            this.ResourceId = resourceId;
            this.Lod = lod;
            this.Style = style;
            this.Category = category;
            this.Important = important;
        }

        public string Id { get; set; }
        public string ResourceId { get; set; }
        public string Platform { get; set; }
        public string LanbeTecCategory { get; set; }
        public LODValue Lod { get; set; }
        public ResStyle Style { get; set; }
        public FileCategory Category { get; set; }
        public bool Important { get; set; }
        /// <summary>
        /// Left null unless assigned after construction.
        /// </summary>
        public System.Action<DownloadProgress> progressAction { get; set; }
    }
}
