using UnityEngine;

namespace GarreLor
{
    public class DownloadModel
    {
        public DownloadModel() { }
        /// <summary>
        /// Lod is left at its default, and Id is not set here.
        /// </summary>
        public DownloadModel(string resourceId, string lanbeTecCategory = "",string platform = "")
        {
            this.ResourceId = resourceId;
            this.Platform = platform;
            this.LanbeTecCategory = lanbeTecCategory;
        }

        public string Id { get; set; }
        public string ResourceId { get; set; }
        public string Platform { get; set; }
        public string LanbeTecCategory { get; set; }
        public LODValue Lod { get; set; }
        public System.Action<DownloadProgress> progressAction { get; set; }
    }
}
