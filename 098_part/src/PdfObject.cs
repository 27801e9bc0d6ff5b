/*
 * Loads a PDF either from a local file path or through ResFactory by resource id, then builds a
 * PDFDocument from the bytes and renders pages to textures on demand. LoadPdf records the id and
 * starts the coroutine, and both sources end in OnLoadPdfFinish, which makes one empty texture
 * slot per page. GetPage fills a slot the first time that page is asked for and returns the cached
 * texture after that. OnDestroy disposes the document and destroys every texture rendered so far.
 */
using Paroxe.PdfRenderer;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarreLor;

public class PdfObject : MonoBehaviour {
    /// <summary>
    /// One slot per page, null until GetPage first renders that page.
    /// </summary>
    private List<Texture2D> m_listTexture2D;
    protected string m_resId;
    protected PDFDocument m_pdfDoc;

    void Awake ()
    {

    }

    void OnDestroy()
    {
        if (null != m_pdfDoc)
        {
            m_pdfDoc.Dispose();
            m_pdfDoc = null;
        }
        // Slots for pages never rendered are still null and are skipped.
        if (null != m_listTexture2D)
        {
            foreach (Texture2D tex in m_listTexture2D)
            {
                if (null != tex)
                    Destroy(tex);
            }
            m_listTexture2D.Clear();
        }
    }

    public void LoadPdf(string path, System.Action<bool> cbLoadFinish, System.Action<float> cbLoadProgress)
    {
        // Set before loading starts, so GetResId returns the id during loading and after a failed
        // load as well.
        m_resId = path;
        StartCoroutine(LoadPdfCort(path, cbLoadFinish, cbLoadProgress));
    }
    public int GetPageAmount()
    {
        // Until loading succeeds the page count is 0.
        if (null == m_pdfDoc)
            return 0;

        return m_pdfDoc.GetPageCount();
    }
    public Texture2D GetPage(int nPageIndex)
    {
        if ( null == m_pdfDoc || null == m_pdfDoc.Renderer || null == m_listTexture2D)
            return null;

        // For example, with 3 pages the indexes 0 to 2 are valid, and -1 or 3 return null.
        if (nPageIndex < 0 || nPageIndex >= m_pdfDoc.GetPageCount() || nPageIndex >= m_listTexture2D.Count)
            return null;

        Texture2D texture2D = m_listTexture2D[nPageIndex];
        if (texture2D != null)
            return texture2D;

        PDFPage page = m_pdfDoc.GetPage(nPageIndex);
        if (null == page)
            return null;

        // Each page is rendered once at a fixed 1920x1080 and kept, so later calls return the same
        // texture.
        texture2D = m_pdfDoc.Renderer.RenderPageToTexture(page, 1920, 1080);
        m_listTexture2D[nPageIndex] = texture2D;

        return texture2D;
    }

    public string GetResId()
    {
        return m_resId;
    }

    public static bool IsPath(string strPath)
    {
        //是否是路径
        string _pdfName = strPath;
        // A colon or either slash marks a file path. For example, "C:\docs\a.pdf" is a path, while
        // "manual.pdf" is treated as a resource id.
        char[] pathSigns = { ':', '/', '\\' };
        if (-1 != _pdfName.IndexOfAny(pathSigns))
        {
            return true;
        }
        return false;
    }

    IEnumerator LoadPdfCort(string strResId, System.Action<bool> cbLoadFinish, System.Action<float> cbLoadProgress)
    {
        byte[] buffer = null;
        // The file branch reaches no yield, so it runs to the end inside StartCoroutine.
        // cbLoadFinish may therefore be called before LoadPdf returns.
        if ( IsPath(strResId) )
        {
            if (!System.IO.File.Exists(strResId))
            {
                if (null != cbLoadFinish)
                    cbLoadFinish(false);

                yield break;
            }
            buffer = System.IO.File.ReadAllBytes(strResId);

            if (null != cbLoadProgress)
                cbLoadProgress(1f);

            OnLoadPdfFinish(buffer, cbLoadFinish);
            yield break;
        }

        // Resource ids take two asynchronous steps, fetching the asset file and then loading it as
        // PDF data. Any failure in either step reports false.
        ResFactory.Instance.GetAssetFile(strResId, (DownloadData info) =>
        {
            if (!string.IsNullOrEmpty(info.Error))
            {
                Debug.LogError("PdfObject.LoadPdfCort error! " + info.Error);
                if (null != cbLoadFinish)
                    cbLoadFinish(false);

                return;
            }

            ResFactory.Instance.LoadRes(LoaderResType.LOADER_RESTYPE_PDF, strResId, (ResLoaderData loadData) =>
            {
                if (null == loadData)
                {
                    if (null != cbLoadFinish)
                        cbLoadFinish(false);
                    return;
                }
                if (!string.IsNullOrEmpty(loadData.errorMsg))
                {
                    Debug.LogError("PdfObject.LoadPdfCort error! " + loadData.errorMsg);
                    if (null != cbLoadFinish)
                        cbLoadFinish(false);
                    return;
                }

                byte[] nBuffer = null;
                // The loaded result must be a byte array, and any other type counts as a missing
                // buffer.
                if (null != loadData.Get())
                    nBuffer = loadData.Get() as byte[];

                if (null == nBuffer)
                {
                    Debug.LogError("PdfObject.LoadPdfCort error! buffer is null!");
                    if (null != cbLoadFinish)
                        cbLoadFinish(false);
                    return;
                }

                OnLoadPdfFinish(nBuffer, cbLoadFinish);
            }, (LoadProgress loadProgress) =>
                {
                    if ( null != cbLoadProgress && null != loadProgress)
                    {
                        // LoadProgress is called to read the current value, which is passed
                        // straight on.
                        float fProgress = loadProgress();
                        cbLoadProgress(fProgress);
                    }
                }, false, "");
        }, null, false, "");
    }

    void OnLoadPdfFinish(byte[] buffer, System.Action<bool> cbLoadFinish)
    {
        m_pdfDoc = new PDFDocument(buffer);
        int nPageCount = m_pdfDoc.GetPageCount();

        // Every slot starts as null so that GetPage can render pages lazily, and the list length
        // matches the page count.
        m_listTexture2D = new List<Texture2D>(nPageCount);
        for (int i = 0; i < nPageCount; ++i)
        {
            m_listTexture2D.Add(null);
        }

        if (null != cbLoadFinish)
            cbLoadFinish(true);
    }
};
