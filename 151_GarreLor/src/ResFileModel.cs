/*
 * Holds the identifying strings for one resource file, all settable after construction.
 */
using UnityEngine;

namespace GarreLor
{
    class ResFileModel
    {
        public ResFileModel() { }
        public ResFileModel(string id) { this.Id = id; }
        /// <summary>
        /// Category and platform default to empty strings when omitted, while the shorter
        /// constructors leave unassigned properties null.
        /// </summary>
        public ResFileModel(string id, string resourceId, string localFloder, string lanbeTecCategory = "", string platform = "")
        {
            this.Id = id;
            this.ResourceId = resourceId;
            this.LocalFloder = localFloder;
            this.Platform = platform;
            this.LanbeTecCategory = lanbeTecCategory;
        }

        public string Id { get; set; }
        public string ResourceId { get; set; }
        public string LocalFloder { get; set; }
        public string Platform { get; set; }
        public string LanbeTecCategory { get; set; }
    }
}
