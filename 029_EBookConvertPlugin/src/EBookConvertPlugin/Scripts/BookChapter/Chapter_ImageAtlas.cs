/*
 * Chapter backed by an ImageAtlasLoader, where a page number doubles as the anchor of that page's
 * only element, and page data and counts are forwarded to the loader given at construction.
 */
using System.Collections.Generic;
using UnityEngine;

using ChapterElement = EBookConvertPlugin.Scripts.ChapterElement;
using EBookConvertPlugin.Scripts.BookFormat;

namespace EBookConvertPlugin.Scripts.BookChapter
{
    public class Chapter_ImageAtlas : Chapter_Base
    {
        private ImageAtlasLoader _imageAtlas;
        
        public Chapter_ImageAtlas(string mRef, ImageAtlasLoader atlas)
            : base(mRef)
        {
            this._imageAtlas = atlas;
        }

        public override bool Destroy()
        {
            bool success = false;

            return success;
        }

        public override T GetPageData<T>(int pageIndex)
        {
            if (pageIndex < 0 || _imageAtlas == null)
            {
                return null;
            }

            // Null for a negative index, for a missing loader, or for a page that is not of type
            // T, since the as cast yields null on a mismatch. Indexes past the end are left to the
            // loader.
            return _imageAtlas.GetPage(pageIndex) as T;
        }

        public override int GetPageAmount()
        {
            return _imageAtlas ? _imageAtlas.GetPageAmount() : 0;
        }

        public override bool DestroyPage(int pageIndex)
        {
            bool result = false;

            return result;
        }

        public override ChapterElement.IElement GetElementByAnchor(string strAnchor)
        {
            return new ChapterElement.Element_ImageAtlas(strAnchor);
        }

        public override List<string> GetElementByPage(int page)
        {
            List<string> elements = new List<string>();
            // The one anchor for a page is its number as text: page 3 gives ["3"]. The range is
            // not checked here.
            elements.Add(page.ToString());

            return elements;
        }
    }
}
