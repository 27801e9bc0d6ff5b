/*
 * Loads one book from a resource id and wires together three parts: a format that yields page
 * data, a strategy that caches a window of pages around the current one, and a view that shows
 * them. A folder becomes an image book. A local .3dp, .epub or .pdf path, or a downloaded asset,
 * is loaded into a scene of its own, and that scene's root node types then decide between EPUB,
 * PDF and GUI. Once loading finishes, the format, view and strategy are built in that order, page
 * 0 is shown, and a BookCtrl is attached to the view root before the callbacks run.
 */
using EBookConvertPlugin;
using EBookConvertPlugin.Scripts.BookFormat;
using EBookEntityPlugin.Strategy;
using EBookViewPlugin;
using EpubFactory;
using ResFactory;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using System;
using System.Collections.Generic;
using System.IO;
using Tomato.Modularity;
using UnityEngine;
using GarreLor;
using WindowsFormsApp1;
using WindowsFormsApp1.VLSkinableControls;

namespace EBookEntityPlugin
{
    public class Book
    {

        private Scene mCurt3dpScene;//每个Book分配一个场景
        /// <summary>
        /// Set by the load paths before the format, view and strategy are built; both GotoPage
        /// overloads choose the page data type from it.
        /// </summary>
        private EBookFormat eBookFormat;
        private EBookViewType eBookViewType;
        private Action<bool> OnCreateFinish;
        private string guid;
        private Action<float> OnLoadProgress;

        private IBookFormat mBookFormat;
        private IBookView mBookView;
        private IBookStrategy mBookStrategy;

        /// <summary>
        /// Raised at the end of each GotoPage call that found a view, whatever the format.
        /// </summary>
        public Action OnGotoPageFinish;

        #region PDF
        protected ImageAtlasLoader m_atlasLoader;
        #endregion


        /// <summary>
        /// The callbacks and view type are stored before the id check, so even an empty id
        /// overwrites them. The method returns true once loading has started, not once it has
        /// succeeded; the outcome arrives through OnCreateFinish.
        /// </summary>
        public bool LoadBookByGuid(string resID, Action<float> OnLoadProgress, Action<bool> OnCreateFinish, EBookViewType eBookViewType = EBookViewType.View_2Pages)
        {
            this.guid = resID;
            this.eBookViewType = eBookViewType;
            this.OnLoadProgress = OnLoadProgress;
            this.OnCreateFinish = OnCreateFinish;
            if (string.IsNullOrEmpty(resID)) return false;

            DownloadRes(resID);
            return true;
        }

        /// <summary>
        /// Chooses the loader by what the id is: an existing directory, a path as judged by
        /// BaseCode.IsPath, or otherwise an asset id fetched through ResFactory.
        /// </summary>
        public void DownloadRes(string resId)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(resId);
            if (dirInfo.Exists)
            {
                LoadImageByPath(resId);
            }
            else if (BaseCode.IsPath(resId))
            {
                // Extension checks on local paths ignore case, and a path with another
                // extension loads nothing and never calls back.
                if (resId.EndsWith(".3dp", StringComparison.OrdinalIgnoreCase))
                {
                    Load3DP(resId, OnLoad3DPFinshed);
                }
                else if (resId.EndsWith(".epub", StringComparison.OrdinalIgnoreCase))
                {
                    LoadBook(resId, OnLoad3DPFinshed, EBookFormat.EPUB);
                }
                else if (resId.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    LoadBook(resId, OnLoad3DPFinshed, EBookFormat.PDF);
                }
            }
            else
            {
                GarreLor.ResFactory.Instance.GetAssetFile(resId, delegate (GarreLor.DownloadData data)
                {
                    // A failed download reports failure through the finish callbacks.
                    if (string.IsNullOrEmpty(data.LocalPath))
                    {
                        OnLoad3DPFinshed(null, false);
                        return;
                    }

                    // Lowercasing makes the extension check case-blind, as in the local branch.
                    // The downloaded file's extension only chooses the loader; the loaders are
                    // still given resId, not the local path.
                    string path = data.LocalPath.ToLower();
                    if (path.EndsWith(".3dp"))
                    {
                        Load3DP(resId, OnLoad3DPFinshed);
                    }
                    else if (path.EndsWith(".epub"))
                    {
                        LoadBook(resId, OnLoad3DPFinshed, EBookFormat.EPUB);
                    }
                    else if (path.EndsWith(".pdf"))
                    {
                        LoadBook(resId, OnLoad3DPFinshed, EBookFormat.PDF);
                    }
                });
            }
        }

        public bool LoadBookByPath(string strPath, Action<float> OnLoadProgress, Action OnCreateFinish)
        {
            return false;
        }

        /// <summary>
        /// Tears down in the order strategy, format, view, then scene. The strategy's Destroy
        /// clears its cache and drops its format reference before the format's DestroyAll runs.
        /// Fields are not cleared and the result is always true.
        /// </summary>
        public bool UnLoadBook()
        {
            if (mBookStrategy != null)
            {
                mBookStrategy.Destroy();
            }

            if (mBookFormat != null)
            {
                mBookFormat.DestroyAll();
            }

            if (mBookView != null)
            {
                mBookView.Destroy();
            }

            if (mCurt3dpScene != null)
            {
                // The scene leaves the package with the SceneInfo CreateBookScene recorded; a GUI book's format
                // has unloaded it already, so it is not disposed twice.
                SceneManager.Instance.UnloadScene(mCurt3dpScene.SceneID);
                SceneManager.Instance.GetScenePackage().DeleteSceneInfo(mCurt3dpScene.SceneID);
            }

            return true;
        }

        /// <summary>
        /// Asks the strategy for the cached pages around pageIndex and hands them to the view,
        /// together with the position of the page to show within that list. PDF and Image books
        /// yield Texture2D pages, GUI and EPUB books yield GameObjects, and only EPUB passes
        /// chapterIndex on. Returns false only when no view exists yet.
        /// </summary>
        public bool GotoPage(int pageIndex, int chapterIndex = 0)
        {
            if (mBookView == null)
            {
                return false;
            }

            switch (eBookFormat)
            {
                case EBookFormat.PDF:
                    int showIndex1;
                    List<Texture2D> listTexture_PDF = mBookStrategy.GetPage<Texture2D>(pageIndex, out showIndex1);
                    mBookView.SetShowData(listTexture_PDF, showIndex1);
                    break;
                case EBookFormat.GUI:
                    int showIndex2;
                    List<GameObject> listGo_GUI = mBookStrategy.GetPage<GameObject>(pageIndex, out showIndex2);
                    mBookView.SetShowData(listGo_GUI, showIndex2);
                    break;
                case EBookFormat.EPUB:
                    int showIndex3;
                    List<GameObject> listGo_Epub = mBookStrategy.GetPage<GameObject>(pageIndex, out showIndex3, chapterIndex);
                    mBookView.SetShowData(listGo_Epub, showIndex3);
                    break;
                case EBookFormat.Image:
                    int showIndex6;
                    List<Texture2D> _listTexture_PDF = mBookStrategy.GetPage<Texture2D>(pageIndex, out showIndex6);
                    mBookView.SetShowData(_listTexture_PDF, showIndex6);
                    break;
            }
            if (OnGotoPageFinish != null)
            {
                OnGotoPageFinish.Invoke();
            }
            return true;
        }

        /// <summary>
        /// Looks pages up by chapter name and anchor and shows the list from index 0. The PDF and
        /// GUI strategies do not override this lookup, so the base version returns null for them.
        /// An Image book falls through the switch and only raises OnGotoPageFinish.
        /// </summary>
        public bool GotoPage(string chapterName, string anchor)
        {
            if (mBookView == null)
            {
                return false;
            }

            switch (eBookFormat)
            {
                case EBookFormat.PDF:
                    List<Texture2D> listTexture_PDF = mBookStrategy.GetPage<Texture2D>(chapterName, anchor);
                    mBookView.SetShowData(listTexture_PDF, 0);
                    break;
                case EBookFormat.GUI:
                    List<GameObject> listGo_GUI = mBookStrategy.GetPage<GameObject>(chapterName, anchor);
                    mBookView.SetShowData(listGo_GUI, 0);
                    break;
                case EBookFormat.EPUB:
                    List<RenderTexture> listGo_Epub = mBookStrategy.GetPage<RenderTexture>(chapterName, anchor);
                    mBookView.SetShowData(listGo_Epub, 0);
                    break;
            }
            if (OnGotoPageFinish != null)
            {
                OnGotoPageFinish.Invoke();
            }
            return true;
        }

        public IBookView GetBookView()
        {
            return mBookView;
        }

        public IBookFormat GetBookFormat()
        {
            return mBookFormat;
        }

        public IBookStrategy GetBookStrategy()
        {
            return mBookStrategy;
        }

        public EBookFormat GetBookType()
        {
            return eBookFormat;
        }

        /// <summary>
        /// An unlisted view type leaves the current view, possibly null, in place.
        /// </summary>
        public IBookView SwitchBookView(EBookViewType bookViewType)
        {
            switch (bookViewType)
            {
                case EBookViewType.View_1Page:
                    mBookView = new BookView_1Page();
                    break;
                case EBookViewType.View_2Pages:
                    mBookView = new BookView_2Page();
                    break;
                default:
                    break;
            }
            return mBookView;
        }

        /// <summary>
        /// Casts obj to the object each format wraps: PdfObject, EPubBookObj or ImageAtlasLoader.
        /// GUI ignores obj, and an object of the wrong type throws InvalidCastException. Null and
        /// unknown formats keep the previous mBookFormat.
        /// </summary>
        public IBookFormat InitBookFormat(EBookFormat bookFormat, object obj)
        {
            switch (bookFormat)
            {
                case EBookFormat.PDF:
                    mBookFormat = new PDFFormat((PdfObject)obj);
                    break;
                case EBookFormat.GUI:
                    mBookFormat = new GUIFormat();
                    break;
                case EBookFormat.EPUB:
                    mBookFormat = new EPUBFormat((EPubBookObj)obj);
                    break;
                case EBookFormat.Image:
                    mBookFormat = new ImageAtlasFormat((ImageAtlasLoader)obj);
                    break;
                case EBookFormat.Null:
                    break;
                default:
                    break;
            }
            return mBookFormat;
        }

        /// <summary>
        /// The parameter mBookFormat shadows the field of the same name. Init reads the view type
        /// from mBookView, so SwitchBookView must have run first. The Null format keeps the
        /// previous strategy, which is then re-initialized with the given format.
        /// </summary>
        public IBookStrategy SwitchStrategy(EBookFormat eBookFormat, IBookFormat mBookFormat)
        {
            switch (eBookFormat)
            {
                case EBookFormat.PDF:
                    mBookStrategy = new BookStategy_PDF();
                    break;
                case EBookFormat.GUI:
                    mBookStrategy = new BookStategy_GUI();
                    break;
                case EBookFormat.EPUB:
                    mBookStrategy = new BookStrategy_Epub();
                    break;
                case EBookFormat.Image:
                    mBookStrategy = new BookStategy_Image();
                    break;
                default:
                    break;//Null
            }
            if (mBookStrategy != null)
            {
                mBookStrategy.Init(mBookFormat, mBookView.GetBookViewType());
            }
            return mBookStrategy;
        }

        #region 加载PDF图片序列

        #region 通过Path
        /// <summary>
        /// Destroys any earlier loader's GameObject, then loads the folder's images through a fresh
        /// ImageAtlasLoader. When it reports done, the book is built as an Image book in the same
        /// order as in OnLoad3DPFinshed.
        /// </summary>
        protected void LoadImageByPath(string imageFolder)
        {
            if (m_atlasLoader)
            {
                UnityEngine.Object.Destroy(m_atlasLoader.gameObject);
            }
            GameObject go = new GameObject("atlas");
            m_atlasLoader = go.AddComponent<ImageAtlasLoader>();
            m_atlasLoader.LoadImagesByPath(imageFolder, () =>
            {
                if (this == null)
                {
                    return;
                }
                eBookFormat = EBookFormat.Image;
                InitBookFormat(eBookFormat, m_atlasLoader);
                SwitchBookView(eBookViewType);
                SwitchStrategy(eBookFormat, mBookFormat);
                GotoPage(0); TempCode();
                OnLoadProgress(1f);
                OnCreateFinish(true);
            });
        }
        #endregion
        #endregion

        #region 加载PDF/GUI/Epub
        /// <summary>
        /// Creates the book's scene and adds one node for the file: PDFDocument for PDF, BookEpub
        /// for any other format. The node callback passes on the scene rather than the node, and
        /// OnLoad3DPFinshed reads the node type back from its root. If no scene is created, nothing
        /// is called back.
        /// </summary>
        protected void LoadBook(string resId, LoadSaveSceneEvent delegateLoadFinish, EBookFormat format)
        {
            mCurt3dpScene = CreateBookScene();
            if (mCurt3dpScene == null)
            {
                return;
            }

            SceneNodeType nodeType = SceneNodeType.BookEpub;
            if (format == EBookFormat.PDF)
            {
                nodeType = SceneNodeType.PDFDocument;
            }

            //PDFDocument
            mCurt3dpScene.CreateSceneNode(resId, nodeType, (sceneNode, isSuccess) =>
            {
                if (delegateLoadFinish != null)
                {
                    delegateLoadFinish(mCurt3dpScene, isSuccess);
                }
            });
        }
        #endregion

        /// <summary>
        /// The book's own scene. 073's scene manager keeps scenes in its one package, made first as 101's
        /// player does; the book's scene is the default one, recorded in the package's scene list, which
        /// GUIFormat counts and reads its pages from.
        /// </summary>
        private static Scene CreateBookScene()
        {
            if (SceneManager.Instance.PackageInsts.Count == 0)
            {
                SceneManager.Instance.CreatePackage();
            }
            return SceneManager.Instance.CreateScene(true, LoadMode.Merge, "Book");
        }

        #region Load 3DP
        /// <summary>
        /// Loads a .3dp file into the book's scene. A relative id with a separator after its first
        /// character is resolved under StreamingAssets, e.g. "books/a.3dp" becomes
        /// streamingAssetsPath/books/a.3dp. "a.3dp" and "/a.3dp" (separator at index 0) pass
        /// through unchanged.
        /// </summary>
        private void Load3DP(string resID, LoadSaveSceneEvent delegateLoadFinish = null)
        {
            mCurt3dpScene = CreateBookScene();
            if (mCurt3dpScene == null)
            {
                return;
            }

            string strPath = resID;
            if (resID.IndexOf('/') > 0 || resID.IndexOf('\\') > 0)
            {
                if (!Path.IsPathRooted(strPath))
                {
                    strPath = Path.Combine(Application.streamingAssetsPath, resID);
                }
            }
            mCurt3dpScene.Load(strPath, LoadMode.Merge, delegateLoadFinish);
        }

        /// <summary>
        /// Only a successful load with a scene builds the book: the format from the scene root,
        /// then the view, then the strategy (which reads the view), then page 0 and the BookCtrl. A
        /// failure still reports progress 1 and false. A success with a null scene returns before
        /// either callback. Both callbacks are invoked without a null check, so both must be set.
        /// </summary>
        private void OnLoad3DPFinshed(Scene scene, bool bSuccess)
        {
            if (bSuccess)
            {
                if (scene == null)
                {
                    return;
                }

                object obj = SetBookTypeBySceneRoot(scene);
                InitBookFormat(eBookFormat, obj);
                SwitchBookView(eBookViewType);
                SwitchStrategy(eBookFormat, mBookFormat);
                GotoPage(0); TempCode();
            }
            OnLoadProgress(1f);
            OnCreateFinish(bSuccess);
        }
        #endregion

        /// <summary>
        /// A BookEpub node wins over a PDFDocument node; with neither, the book is GUI and has no
        /// wrapped object. Only the first node of a type is used. The format is set before the
        /// GameObject check, so a node without a live object still yields that format, with a null
        /// object.
        /// </summary>
        private object SetBookTypeBySceneRoot(Scene scene)
        {
            List<SceneNodeDescriptor> lstBookEpub = scene.Root.GetSceneNodeByType(SceneNodeType.BookEpub);
            if (lstBookEpub != null && lstBookEpub.Count > 0)
            {
                eBookFormat = EBookFormat.EPUB;
                GameObject go = lstBookEpub[0].RealObject;
                if (!go)
                {
                    return null;
                }

                return go.GetComponent<EPubBookObj>();
            }

            List<SceneNodeDescriptor> lstPDFDoc = scene.Root.GetSceneNodeByType(SceneNodeType.PDFDocument);
            if (lstPDFDoc != null && lstPDFDoc.Count > 0)
            {
                eBookFormat = EBookFormat.PDF;
                GameObject go = lstPDFDoc[0].RealObject;
                if (!go)
                {
                    return null;
                }

                return go.GetComponent<PdfObject>();
            }

            eBookFormat = EBookFormat.GUI;
            return null;
        }

        /// <summary>
        /// Adds a new BookCtrl to the view's root object, if the view has one, and hands it the
        /// root, the book's scene and this book. Each call adds another component.
        /// </summary>
        private void TempCode()
        {
            GameObject go = mBookView.GetBookViwRoot();
            if (go)
            {
                BookCtrl bookCtrl = go.AddComponent<BookCtrl>();
                if (bookCtrl)
                {
                    bookCtrl.Init(mBookView.GetBookViwRoot(), mCurt3dpScene, this);
                }
            }
        }
    }
}
