/*
 * Chapter over a PdfObject that exposes its pages and treats each page's number as the only
 * element on it; the anchor string goes straight into Element_PDF.
 */
using System.Collections.Generic;
using UnityEngine;

using ChapterElement = EBookConvertPlugin.Scripts.ChapterElement;
using EBookConvertPlugin.Scripts.BookFormat;

namespace EBookConvertPlugin.Scripts.BookChapter
{
    public class Chapter_PDF : Chapter_Base
    {
        private PdfObject _pdfObject;
        public Chapter_PDF(string mRef, PdfObject pdfObject)
            : base(mRef)
        {
            this._pdfObject = pdfObject;
        }

        public override bool Destroy()
        {
            bool success = false;

            return success;
        }

        public override T GetPageData<T>(int pageIndex)
        {
            if (pageIndex < 0 || _pdfObject == null)
            {
                return null;
            }

            // The as cast makes a page of another type come back as null instead of throwing.
            return _pdfObject.GetPage(pageIndex) as T;
        }

        public override int GetPageAmount()
        {
            // Zero pages when the PdfObject converts to false, as a null reference does; otherwise
            // the object's own count.
            return _pdfObject ? _pdfObject.GetPageAmount() : 0;
        }

        public override bool DestroyPage(int pageIndex)
        {
            bool result = false;

            return result;
        }

        public override ChapterElement.IElement GetElementByAnchor(string strAnchor)
        {
            return new ChapterElement.Element_PDF(strAnchor);
        }

        public override List<string> GetElementByPage(int page)
        {
            List<string> elements = new List<string>();
            // Page 0 yields ["0"]; any integer, even a negative one, produces a one-item list.
            elements.Add(page.ToString());
            
            return elements;
        }
    }
}
