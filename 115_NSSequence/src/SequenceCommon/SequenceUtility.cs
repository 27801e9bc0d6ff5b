using UnityEngine;

namespace SequenceCommon
{
    /// <summary>
    /// Where the sequence files live.
    /// </summary>
    public static class SequenceUtility
    {
        static string _rootFolderPath;

        /// <summary>
        /// Folder of the saved sequence XML files (one a SequenceMgr, named after it); streamingAssets/SavedFiles
        /// unless a host sets another.
        /// </summary>
        public static string SeqenceRootFolderPath
        {
            get { return _rootFolderPath ?? Application.streamingAssetsPath + "/SavedFiles"; }
            set { _rootFolderPath = value; }
        }

        /// <summary>
        /// Folder holding SequenceData.assetbundle (and its iOS/ and Android/ builds), with the trailing slash.
        /// </summary>
        public static string SequenceDataAssetsPath
        {
            get { return Application.streamingAssetsPath + "/"; }
        }
    }
}
