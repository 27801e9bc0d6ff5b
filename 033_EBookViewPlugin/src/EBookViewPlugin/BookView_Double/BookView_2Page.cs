using System.Collections.Generic;
using BookCurl;
using UnityEngine;

namespace EBookViewPlugin
{
    /// <summary>
    /// The two-page view over a BookPro. The pages handed over fill the papers in order, two faces a
    /// paper: paper i shows page 2i on its front and page 2i+1 on its back, so the strategies' leading
    /// blank is the cover's front and the first page opens on the left. The spread holding page n is
    /// paper (n + 1) / 2. A flip moves one spread and succeeds only if that spread holds a page.
    /// </summary>
    public class BookView_2Page : BookViewBase
    {
        readonly BookPro bookPro;

        // Named as the reader's book prefab's instance is: 049's page objects look the book up by that name.
        public BookView_2Page() : base("BookPro(Clone)")
        {
            bookPro = root.AddComponent<BookPro>();
            // Turns finished by dragging the BookPro (the reader's page edges) report like NextPaper's.
            bookPro.OnFlip += RaiseAfterFlip;
        }

        public override EBookViewType GetBookViewType()
        {
            return EBookViewType.View_2Pages;
        }

        protected override void Show(int showIndex)
        {
            foreach (Paper paper in bookPro.papers)
            {
                Object.Destroy(paper.Front);
                Object.Destroy(paper.Back);
            }
            Paper[] papers = new Paper[(showData.Count + 1) / 2];
            for (int i = 0; i < papers.Length; i++)
            {
                papers[i] = new Paper { Front = MakeFace("Front" + i, 2 * i), Back = MakeFace("Back" + i, 2 * i + 1) };
            }
            bookPro.papers = papers;
            bookPro.currentPaper = Mathf.Clamp((showIndex + 1) / 2, 0, papers.Length);
            bookPro.OnBookPanelSizeChanged();
        }

        GameObject MakeFace(string name, int index)
        {
            GameObject face = new GameObject(name, typeof(RectTransform));
            face.transform.SetParent(root.transform, false);
            if (index < showData.Count)
            {
                MakeContent(showData[index], face.transform);
            }
            return face;
        }

        bool HasSpread(int paper)
        {
            return paper >= 0 && paper <= bookPro.papers.Length && (HasPage(2 * paper - 1) || HasPage(2 * paper));
        }

        public override bool NextPaper()
        {
            if (!HasSpread(bookPro.currentPaper + 1))
            {
                return false;
            }
            RaiseBeforeFlip(1);
            bookPro.OnMouseDragRightPage();
            bookPro.EndPageDragging();
            bookPro.TweenForward();
            return true;
        }

        public override bool PrePaper()
        {
            if (!HasSpread(bookPro.currentPaper - 1))
            {
                return false;
            }
            RaiseBeforeFlip(-1);
            bookPro.OnMouseDragLeftPage();
            bookPro.EndPageDragging();
            bookPro.TweenForward();
            return true;
        }

        public override List<GameObject> GetCurViewRoot()
        {
            return GetViewRoot(0);
        }

        /// <summary>
        /// The left and right faces of the spread changeNum spreads away; null where it has none.
        /// </summary>
        public override List<GameObject> GetViewRoot(int changeNum)
        {
            int paper = bookPro.currentPaper + changeNum;
            Paper[] papers = bookPro.papers;
            return new List<GameObject>
            {
                paper - 1 >= 0 && paper - 1 < papers.Length ? papers[paper - 1].Back : null,
                paper >= 0 && paper < papers.Length ? papers[paper].Front : null
            };
        }
    }
}
