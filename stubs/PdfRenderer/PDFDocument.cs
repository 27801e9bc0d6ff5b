// Stand-in for Paroxe PDF Renderer's PDFDocument, PDFPage and PDFRenderer (Paroxe.PdfRenderer): a PDF opened
// from its bytes through Docnet.Core (PDFium), its pages counted and rendered into Texture2D pixels.
using System;
using Docnet.Core;
using Docnet.Core.Models;
using Docnet.Core.Readers;
using UnityEngine;

namespace Paroxe.PdfRenderer
{
    /// <summary>A PDF document held in memory; a document PDFium cannot read has no pages.</summary>
    public class PDFDocument : IDisposable
    {
        readonly byte[] m_Bytes;
        IDocReader m_Reader;
        PDFRenderer m_Renderer;

        public PDFDocument(byte[] buffer)
        {
            m_Bytes = buffer;
            try
            {
                m_Reader = DocLib.Instance.GetDocReader(buffer, new PageDimensions(1.0));
            }
            catch (Exception e)
            {
                Debug.LogError("PDFDocument: " + e.Message);
            }
        }

        public PDFRenderer Renderer
        {
            get
            {
                if (m_Renderer == null && m_Reader != null)
                    m_Renderer = new PDFRenderer();
                return m_Renderer;
            }
        }

        public int GetPageCount()
        {
            return m_Reader == null ? 0 : m_Reader.GetPageCount();
        }

        public PDFPage GetPage(int index)
        {
            if (index < 0 || index >= GetPageCount())
                return null;
            return new PDFPage(this, index);
        }

        internal byte[] Bytes { get { return m_Bytes; } }

        public void Dispose()
        {
            if (m_Reader != null)
                m_Reader.Dispose();
            m_Reader = null;
        }
    }

    /// <summary>One page of a document, by its index.</summary>
    public class PDFPage
    {
        public PDFPage(PDFDocument document, int pageIndex)
        {
            Document = document;
            PageIndex = pageIndex;
        }

        public PDFDocument Document { get; private set; }
        public int PageIndex { get; private set; }
    }

    /// <summary>Renders pages to textures.</summary>
    public class PDFRenderer
    {
        /// <summary>
        /// The page drawn over white and stretched to width x height, the top of the page at the top
        /// of the texture (Unity's rows go bottom up).
        /// </summary>
        public Texture2D RenderPageToTexture(PDFPage page, int width, int height)
        {
            byte[] bgra;
            int w, h;
            using (var reader = DocLib.Instance.GetDocReader(page.Document.Bytes, new PageDimensions(Math.Min(width, height), Math.Max(width, height))))
            using (var pageReader = reader.GetPageReader(page.PageIndex))
            {
                bgra = pageReader.GetImage();
                w = pageReader.GetPageWidth();
                h = pageReader.GetPageHeight();
            }
            var pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int sy = (height - 1 - y) * h / height;
                for (int x = 0; x < width; x++)
                {
                    int i = (sy * w + x * w / width) * 4;
                    int a = bgra[i + 3];
                    pixels[y * width + x] = new Color32(Over(bgra[i + 2], a), Over(bgra[i + 1], a), Over(bgra[i], a), 255);
                }
            }
            var texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            texture.SetPixels32(pixels);
            texture.Apply();
            return texture;
        }

        static byte Over(int c, int a)
        {
            return (byte)((c * a + 255 * (255 - a)) / 255);
        }
    }
}
