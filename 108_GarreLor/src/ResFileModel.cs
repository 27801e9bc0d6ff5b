/*
 * Holds the identifiers, platform, category and local folder that describe one resource file, as
 * data only with no behaviour.
 */
using System.IO;
using HttpClient;
using GarreLor;
using System.Security.Cryptography;
using UnityEngine;
using System.Web;
using Path = System.IO.Path;
using File = System.IO.File;

namespace GarreLor
{
    internal class ResFileModel
    {
        public ResFileModel() { }
        public ResFileModel(string id) { this.Id = id; }
        /// <summary>
        /// Category and platform are optional and default to empty strings, so callers that leave
        /// them out get "" rather than null.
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
