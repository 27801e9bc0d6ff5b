using UnityEngine;

namespace GUISceneManager
{
    // UnZipFinishEvent and CompressFinishEvent: one copy each, in EventDelegate.cs and ISceneNodeFactory.cs.
    /// <summary>
    /// Zip jobs report back through flags polled in Update, so the finish events run on Unity's
    /// main thread.
    /// </summary>
    class ZipController : MonoBehaviour
    {
        internal bool IsLoadPackageFinished = false;
        internal bool IsSavePackageFinished = false;
        internal bool IsLoadPackageFailed = false;
        internal bool IsSavePackageFailed = false;

        internal event UnZipFinishEvent UnZipPackageEvent;
        internal event CompressFinishEvent CompressPackageEvent;

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Each flag is cleared when its event fires, reporting failure when the job threw.
            if(IsLoadPackageFinished && UnZipPackageEvent != null)
            {
                IsLoadPackageFinished = false;
                UnZipPackageEvent(!IsLoadPackageFailed);
            }
            if (IsSavePackageFinished && CompressPackageEvent != null)
            {
                IsSavePackageFinished = false;
                CompressPackageEvent(!IsSavePackageFailed);
            }
        }

        /// <summary>
        /// Each call binds a new ZipUtil to this controller, so concurrent jobs share the same
        /// finish flags.
        /// </summary>
        public void StartUnZip(string fileName, string dir)
        {
            ZipUtil zip = new ZipUtil();
            zip.zipController = this;
            zip.StartUnZipFile(fileName, dir);
        }

        public void StartCompress(string dir, string fileName)
        {
            ZipUtil zip = new ZipUtil();
            zip.zipController = this;
            zip.StartCompress(dir, fileName);
        }
        
    }
}
