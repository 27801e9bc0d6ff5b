using System;
using UnityEngine;

namespace BookCurl
{
    /// <summary>
    /// The two-page book: papers with a front and a back face. currentPaper counts the papers turned
    /// to the left: the spread shows papers[currentPaper - 1].Back on the left and
    /// papers[currentPaper].Front on the right; 0 is the closed cover, papers.Length the closed back.
    /// A turn is dragged (OnMouseDragRightPage / OnMouseDragLeftPage, EndPageDragging), then finished
    /// (TweenForward) or dropped (TweenBack); no curl is drawn. Written from its callers (030, 031).
    /// </summary>
    public class BookPro : MonoBehaviour
    {
        public Paper[] papers = new Paper[0];

        public int currentPaper;

        /// <summary>
        /// Raised when a turn is finished: 1 forward, -1 back.
        /// </summary>
        public Action<int> OnFlip;

        // The turn being dragged: 1 the right page, -1 the left page, 0 none.
        int dragDirection;

        public bool OnMouseDragRightPage()
        {
            if (papers == null || currentPaper >= papers.Length || dragDirection != 0)
            {
                return false;
            }
            dragDirection = 1;
            return true;
        }

        public bool OnMouseDragLeftPage()
        {
            if (papers == null || currentPaper <= 0 || dragDirection != 0)
            {
                return false;
            }
            dragDirection = -1;
            return true;
        }

        /// <summary>
        /// The pointer no longer moves the page; the turn stays open until TweenForward or TweenBack.
        /// </summary>
        public void EndPageDragging()
        {
        }

        public void TweenForward()
        {
            int direction = dragDirection;
            dragDirection = 0;
            if (direction == 0)
            {
                return;
            }
            currentPaper = Mathf.Clamp(currentPaper + direction, 0, papers.Length);
            UpdatePages();
            if (OnFlip != null)
            {
                OnFlip(direction);
            }
        }

        public void TweenBack()
        {
            dragDirection = 0;
            UpdatePages();
        }

        /// <summary>
        /// Lays the faces out again: backs on the left half, fronts on the right half, and shows the
        /// current spread.
        /// </summary>
        public void OnBookPanelSizeChanged()
        {
            if (papers == null)
            {
                return;
            }
            foreach (Paper paper in papers)
            {
                Place(paper.Back, 0f);
                Place(paper.Front, 0.5f);
            }
            UpdatePages();
        }

        void Place(GameObject face, float left)
        {
            RectTransform rect = face ? face.GetComponent<RectTransform>() : null;
            if (rect == null)
            {
                return;
            }
            rect.anchorMin = new Vector2(left, 0f);
            rect.anchorMax = new Vector2(left + 0.5f, 1f);
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
        }

        void UpdatePages()
        {
            for (int i = 0; i < papers.Length; i++)
            {
                bool leftFace = i == currentPaper - 1;
                bool rightFace = i == currentPaper;
                if (papers[i].Back)
                {
                    papers[i].Back.SetActive(leftFace);
                }
                if (papers[i].Front)
                {
                    papers[i].Front.SetActive(rightFace);
                }
            }
        }
    }

    /// <summary>
    /// One leaf of the book: the face seen on the right before it turns and the one on the left after.
    /// </summary>
    [Serializable]
    public class Paper
    {
        public GameObject Front;
        public GameObject Back;
    }
}
