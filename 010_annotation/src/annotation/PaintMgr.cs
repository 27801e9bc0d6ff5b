/*
 * Opens the painter or eraser window for a paint annotation and keeps the drawing as
 * SurfacePaint.png in a directory per user, book and page. Both entry points resolve that
 * directory and reuse a PNG already on disk; otherwise they download it by resource ID and copy it
 * in, or start with no file. When the annotation or its first target is missing, the window's own
 * plugin path is used instead. Closing the window uploads the PNG or updates the existing
 * resource, and the callback stores the returned ID on the target and raises updateAnno. paintAnno
 * and prePaintAnno carry the shared state between these steps.
 */
using AnnotationService;
using AnnotationService.AnnotationService;
using com.ndb.poco;
using EBookConvertPlugin;
using EBookEntityPlugin;
using NDPluginsKit.UISystem;
using PainterPlugin;
using ResManagerPlugin.Scripts;
using System;
using System.IO;
using UnityEngine;

namespace annotation
{
    public class PaintMgr
    {
        /// <summary>
        /// Folder name used in place of a page guid when the paint target has no left page.
        /// </summary>
        private const string COVER = "cover";

        public string userID;
        public string mCurBookID;

        /// <summary>
        /// Appended to the platform data root; it starts and ends with a slash so user and book IDs
        /// can be concatenated directly.
        /// </summary>
        private string paintPluginPath = "/ThirdPlugins/VLPaint/";

        private string paintFileName = "SurfacePaint.png";

        /// <summary>
        /// Annotation handed to the last OnClickPaint or OnClickEarse call; read again when a
        /// window closes.
        /// </summary>
        private EAnnotation paintAnno;

        /// <summary>
        /// Set from paintAnno only when a window closes. OnUpdatePaintFinish writes the new
        /// resource ID into it, so the result goes to the closed annotation even if another one has
        /// been opened since.
        /// </summary>
        private EAnnotation prePaintAnno;

        public static readonly PaintMgr Instance = new PaintMgr();

        public event Action<EAnnotation> addAnno;

        public event Action<EAnnotation> updateAnno;

        public void OnClickPaint(EAnnotation anno)
        {
            this.paintAnno = anno;
            // The window is opened before the branch so that InitPaint, which only looks it up
            // through GetPDType, can find it.
            DlgPainterWindow pw = FrameworkUIManager.GetInstance().OpenWnd<DlgPainterWindow>(false) as DlgPainterWindow;
            EAnnotationTarget_Paint anno_Paint;
            // Only the first target is consulted, and it is treated as an EAnnotationTarget_Paint.
            if (this.paintAnno != null && this.paintAnno.listTarget[0] != null)
            {
                anno_Paint = this.paintAnno.listTarget[0] as EAnnotationTarget_Paint;
                string dirPath = this.GetPaintDirPath(anno_Paint, anno.ebookGuid);
                // Order of preference: a PNG already on disk, then a download of resID, then an
                // empty directory for a fresh drawing.
                if (File.Exists(dirPath + "/" + this.paintFileName))
                {
                    this.InitPaint(dirPath);
                }
                else if (!string.IsNullOrEmpty(anno_Paint.resID))
                {
                    // The download is asynchronous; the window is initialised only after the file
                    // has been copied into dirPath.
                    ResMgr.Instance.DownloadRes(anno_Paint.resID, delegate (string downloadfilepath)
                    {
                        this.OnDownloadPaintFinish(downloadfilepath, dirPath);
                    }, null);
                }
                else
                {
                    this.InitPaint(dirPath);
                }
            }
            else
            {
                string pluginPath;
                // With no annotation target, the window's own paintPluginPath is used: under
                // persistentDataPath on Android and under streamingAssetsPath elsewhere.
                if (Application.platform == RuntimePlatform.Android)
                {
                    pluginPath = Application.persistentDataPath + pw.paintPluginPath;
                }
                else
                {
                    pluginPath = Application.streamingAssetsPath + pw.paintPluginPath;
                }
                this.InitPaint(pluginPath);
            }
        }

        /// <summary>
        /// Follows the same flow as OnClickPaint for the eraser window, with InitEarse and
        /// OnDownloadEarseFinish in place of the paint versions.
        /// </summary>
        public void OnClickEarse(EAnnotation anno)
        {
            this.paintAnno = anno;
            DlgEarserWindow er = FrameworkUIManager.GetInstance().OpenWnd<DlgEarserWindow>(false) as DlgEarserWindow;
            EAnnotationTarget_Paint anno_Paint;
            if (this.paintAnno != null && this.paintAnno.listTarget[0] != null)
            {
                anno_Paint = this.paintAnno.listTarget[0] as EAnnotationTarget_Paint;
                string dirPath = this.GetPaintDirPath(anno_Paint, anno.ebookGuid);
                if (File.Exists(dirPath + "/" + this.paintFileName))
                {
                    this.InitEarse(dirPath);
                }
                else if (!string.IsNullOrEmpty(anno_Paint.resID))
                {
                    ResMgr.Instance.DownloadRes(anno_Paint.resID, delegate (string downloadfilepath)
                    {
                        this.OnDownloadEarseFinish(downloadfilepath, dirPath);
                    }, null);
                }
                else
                {
                    this.InitEarse(dirPath);
                }
            }
            else
            {
                string pluginPath;
                if (Application.platform == RuntimePlatform.Android)
                {
                    pluginPath = Application.persistentDataPath + er.paintPluginPath;
                }
                else
                {
                    pluginPath = Application.streamingAssetsPath + er.paintPluginPath;
                }
                this.InitEarse(pluginPath);
            }
        }

        private void OnDownloadPaintFinish(string downloadFilePath, string paintDirPath)
        {
            this.CopyPaintFile(downloadFilePath, paintDirPath);
            this.InitPaint(paintDirPath);
        }

        private void OnDownloadEarseFinish(string downloadFilePath, string paintDirPath)
        {
            this.CopyPaintFile(downloadFilePath, paintDirPath);
            this.InitEarse(paintDirPath);
        }

        private void CopyPaintFile(string paintPath, string paintDirPath)
        {
            // Deletes any existing file first because File.Copy without the overwrite flag throws
            // when the destination exists.
            string destPath = paintDirPath + "/" + this.paintFileName;
            if (File.Exists(destPath))
            {
                File.Delete(destPath);
            }
            File.Copy(paintPath, destPath);
        }

        private void InitPaint(string paintDirPath)
        {
            // Finds the window opened by OnClickPaint rather than opening a new one; nothing
            // happens if it is not open.
            DlgPainterWindow pw = FrameworkUIManager.GetInstance().GetPDType<DlgPainterWindow>();
            if (pw)
            {
                pw.Init(paintDirPath);
                // On close, a target with no resID gets a fresh upload, and one with a resID is
                // updated under the same ID; both report back through OnUpdatePaintFinish.
                pw.ClosePaintAction += delegate ()
                {
                    if (this.paintAnno != null && this.paintAnno.listTarget[0] != null)
                    {
                        this.prePaintAnno = this.paintAnno;
                        string old_ResID = (this.prePaintAnno.listTarget[0] as EAnnotationTarget_Paint).resID;
                        string paintPath = paintDirPath + "/" + this.paintFileName;
                        if (string.IsNullOrEmpty(old_ResID))
                        {
                            ResMgr.Instance.UploadRes(paintPath, ResType.Image, new Action<string>(this.OnUpdatePaintFinish));

                        }
                        else
                        {
                            ResMgr.Instance.UpdateRes(paintPath, ResType.Image, old_ResID, new Action<string>(this.OnUpdatePaintFinish));
                        }
                    }
                };
            }
        }

        private void InitEarse(string paintDirPath)
        {
            DlgEarserWindow ew = FrameworkUIManager.GetInstance().GetPDType<DlgEarserWindow>();
            if (ew)
            {
                ew.Init(paintDirPath);
                // Mirrors InitPaint's close handler, so erasing also uploads or updates the same
                // SurfacePaint.png.
                ew.ClosePaintAction += delegate ()
                {
                    if (this.paintAnno != null && this.paintAnno.listTarget[0] != null)
                    {
                        this.prePaintAnno = this.paintAnno;
                        string old_ResID = (this.prePaintAnno.listTarget[0] as EAnnotationTarget_Paint).resID;
                        string paintPath = paintDirPath + "/" + this.paintFileName;
                        if (string.IsNullOrEmpty(old_ResID))
                        {
                            ResMgr.Instance.UploadRes(paintPath, ResType.Image, new Action<string>(this.OnUpdatePaintFinish));

                        }
                        else
                        {
                            ResMgr.Instance.UpdateRes(paintPath, ResType.Image, old_ResID, new Action<string>(this.OnUpdatePaintFinish));
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Stores the ID returned by the upload or update on prePaintAnno's paint target, so the
        /// next close takes the update branch. updateAnno then passes that annotation to listeners.
        /// </summary>
        private void OnUpdatePaintFinish(string resID)
        {
            if (this.prePaintAnno != null && this.prePaintAnno.listTarget[0] != null)
            {
                (this.prePaintAnno.listTarget[0] as EAnnotationTarget_Paint).resID = resID;
            }
            if (this.updateAnno != null)
            {
                this.updateAnno(this.prePaintAnno);
            }
        }

        /// <summary>
        /// Builds root + /ThirdPlugins/VLPaint/ + user + / + book + / + page guid, using cover when
        /// there is no left page, and creates the directory if it is absent. On Android, user u1
        /// and book b1 with no left page give persistentDataPath/ThirdPlugins/VLPaint/u1/b1/cover.
        /// Returns an empty string when the target, the user ID or the book ID is missing.
        /// </summary>
        private string GetPaintDirPath(EAnnotationTarget_Paint anno_Paint, string bookID)
        {
            // The user ID comes from the annotation service, not from the userID field.
            string userID = AnnoService<EAnnotationData>.GetUserId();
            if (anno_Paint == null || string.IsNullOrEmpty(userID) || string.IsNullOrEmpty(bookID))
            {
                return "";
            }

            if (string.IsNullOrEmpty(anno_Paint.left_Page_Guid))
            {
                string dirPath;
                if (Application.platform == RuntimePlatform.Android)
                {
                    dirPath = Application.persistentDataPath + paintPluginPath + userID + "/" + bookID + "/" + COVER;
                }
                else
                {
                    dirPath = Application.streamingAssetsPath + paintPluginPath + userID + "/" + bookID + "/" + COVER;
                }
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                return dirPath;
            }
            else
            {
                string dirPath;
                if (Application.platform == RuntimePlatform.Android)
                {
                    dirPath = Application.persistentDataPath + paintPluginPath + userID + "/" + bookID + "/" + anno_Paint.left_Page_Guid;
                }
                else
                {
                    dirPath = Application.streamingAssetsPath + paintPluginPath + userID + "/" + bookID + "/" + anno_Paint.left_Page_Guid;
                }
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                return dirPath;
            }
        }

        /// <summary>
        /// Returns at once if the PNG is already in the page directory; otherwise it starts a
        /// download by resID when one exists. No completion callback is passed, so this method does
        /// not copy the file into the directory.
        /// </summary>
        public void DownLoadPaintPNG(EAnnotation anno)
        {
            if (anno != null && anno.listTarget[0] != null)
            {
                EAnnotationTarget_Paint annoTarget = anno.listTarget[0] as EAnnotationTarget_Paint;
                string paintDirPath = this.GetPaintDirPath(annoTarget, anno.ebookGuid);
                if (File.Exists(paintDirPath + "/" + this.paintFileName))
                {
                    return;
                }
                if (!string.IsNullOrEmpty(annoTarget.resID))
                {
                    ResMgr.Instance.DownloadRes(annoTarget.resID, null, null);
                }
            }
        }
    }
}
