using System.Collections.Generic;
using EBookViewPlugin.BookView_Single;
using UnityEngine;

namespace EBookViewPlugin
{
    /// <summary>
    /// The one-page view over a SingleBookPro: each page handed over is one paper (a blank one for a
    /// null, so the places match), and the page at showIndex is shown. A flip moves one page and
    /// succeeds onto a page, or onto a blank with a page beyond it (an EPUB chapter's padding to an
    /// even count, so the next chapter is reached), not onto the blanks past the book's end.
    /// </summary>
    public class BookView_1Page : BookViewBase
    {
        readonly SingleBookPro bookPro;

        public BookView_1Page() : base("SingleBookPro")
        {
            // SingleBookPro clones its "Page" child for every paper.
            RectTransform template = new GameObject("Page", typeof(RectTransform)).GetComponent<RectTransform>();
            template.SetParent(root.transform, false);
            Stretch(template);
            bookPro = root.AddComponent<SingleBookPro>();
            bookPro.OnFlip += RaiseAfterFlip;
        }

        public override EBookViewType GetBookViewType()
        {
            return EBookViewType.View_1Page;
        }

        protected override void Show(int showIndex)
        {
            for (int i = bookPro.papers.Length - 1; i >= 0; i--)
            {
                bookPro.DeletePaper(i);
            }
            for (int i = 0; i < showData.Count; i++)
            {
                RectTransform page = MakeContent(showData[i], null);
                bookPro.AddPaper(page, i);
                Stretch(page);
            }
            bookPro.CurrentPaper = showIndex;
        }

        public override bool NextPaper()
        {
            if (!PageFrom(bookPro.CurrentPaper + 1, 1))
            {
                return false;
            }
            RaiseBeforeFlip(1);
            bookPro.FlipNextPaper();
            return true;
        }

        public override bool PrePaper()
        {
            if (!PageFrom(bookPro.CurrentPaper - 1, -1))
            {
                return false;
            }
            RaiseBeforeFlip(-1);
            bookPro.FlipPrePaper();
            return true;
        }

        /// <summary>
        /// Whether a page lies at index or further on in the direction step.
        /// </summary>
        bool PageFrom(int index, int step)
        {
            for (; index >= 0 && index < showData.Count; index += step)
            {
                if (HasPage(index))
                {
                    return true;
                }
            }
            return false;
        }

        public override List<GameObject> GetCurViewRoot()
        {
            return GetViewRoot(0);
        }

        /// <summary>
        /// The paper changeNum pages away; null where there is none.
        /// </summary>
        public override List<GameObject> GetViewRoot(int changeNum)
        {
            int index = bookPro.CurrentPaper + changeNum;
            SingleBookPro.SinglePaper[] papers = bookPro.papers;
            return new List<GameObject> { index >= 0 && index < papers.Length ? papers[index].page : null };
        }
    }
}
