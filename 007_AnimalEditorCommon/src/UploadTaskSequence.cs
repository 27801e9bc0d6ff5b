/*
 * Describes one asset upload, and a task sequence runs these uploads and reports the outcome to a
 * completion callback. The constructor fills type, name, guid and an optional part name.
 * ReturnGuid, Tags, Level, ToUpdate and uploadState start at their defaults until set later.
 */
using System;

namespace AnimalEditor.Common
{
    public class UploadTaskInfo
    {
        public AnimalAssetType AssetType;
        public string Guid;
        public string Name;
        public string ReturnGuid;
        public string Tags;
        public int Level;
        public bool ToUpdate { get; set; }
        public string PartName;
        public UploadState uploadState;

        public UploadTaskInfo(AnimalAssetType assetType, string name, string guid, string partName = null)
        {
            AssetType = assetType;
            Name = name;
            Guid = guid;
            PartName = partName;
        }
    }
    public class UploadTaskSequence : AsyncTaskSequence<UploadTaskInfo>
    {
        /// <summary>
        /// Passes the completion callback straight to the base sequence.
        /// </summary>
        public UploadTaskSequence(Action<AsyncResult> completeCb) : base(completeCb) { }
    }
}
