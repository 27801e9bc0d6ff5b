/*
 * Shows one page of a book at a time. Each added content page is wrapped in a masked clone of the
 * child named Page and stored in papers. Only the clone at currentPaper is made visible. AddPaper
 * and DeletePaper rebuild the array and call UpdatePages, which hides every clone and then shows
 * the current one. Removed clones are destroyed later by a coroutine that waits for the tweeing
 * and pageDragging flags to clear.
 */
using UnityEngine;
using UnityEngine.UI;
using BookCurl;
using System.Collections;
using System.Collections.Generic;
using System;

namespace EBookViewPlugin.BookView_Single
{
    public class SingleBookPro : MonoBehaviour
    {

        RectTransform bookPanel;
        RectTransform pageRectTransform;
        public SinglePaper[] papers;

        /// <summary>
        /// Index into papers of the visible paper. UpdatePages pulls it back to the last index when
        /// it runs past the end.
        /// </summary>
        int currentPaper;

        /// <summary>
        /// Together with pageDragging, this holds back SafeDelete, which destroys a removed paper
        /// only once both flags are false.
        /// </summary>
        bool tweeing;
        bool pageDragging;

        /// <summary>
        /// Raised with 1 by FlipNextPaper and with -1 by FlipPrePaper.
        /// </summary>
        public Action<int> OnFlip;

        private void Awake()
        {
            if (bookPanel == null)
            {
                bookPanel = GetComponent<RectTransform>();
            }
            if (pageRectTransform == null)
            {
                // The child named Page is the template that CreatePaper clones for every paper.
                pageRectTransform = transform.Find("Page").GetComponent<RectTransform>();
            }

            // Reset to empty on every Awake, which replaces any papers set in the Inspector.
            papers = new SinglePaper[0];
        }

        public int CurrentPaper
        {
            get { return currentPaper; }
            set
            {
                // Unchanged or out-of-range values are ignored. For example, with 3 papers and
                // currentPaper 2, setting 3 does nothing.
                if (value != currentPaper && value >= 0 && value < papers.Length)
                {
                    currentPaper = value;
                    UpdatePages();
                }
            }
        }

        public void FlipNextPaper()
        {
            // OnFlip is raised whether or not the setter accepted the new index.
            CurrentPaper = CurrentPaper + 1;
            if (OnFlip != null)
            {
                OnFlip(1);
            }
        }
        public void FlipPrePaper()
        {
            CurrentPaper = CurrentPaper - 1;
            if (OnFlip != null)
            {
                OnFlip(-1);
            }
        }
        void UpdatePages()
        {
            for (int i = 0; i < papers.Length; i++)
            {
                // Every clone is hidden and moved to the front of the sibling order, so after this
                // only the current one is visible and clickable.
                HidePage(papers[i].page);
            }
            if (papers.Length == 0)
            {
                return;
            }
            // Brings currentPaper back into range after a deletion has shrunk the array. With no
            // papers nothing is shown.
            if (papers.Length <= currentPaper)
            {
                currentPaper = papers.Length - 1;
            }
            ShowPage(papers[currentPaper].page);
        }

        public void AddPaper(RectTransform page, int index = 0)
        {
            SinglePaper newPaper = CreatePaper(page);

            if (newPaper == null)
            {
                return;
            }

            int curFlipPageNum = papers.Length;
            if (papers == null)
            {
                return;
            }
            else if (curFlipPageNum < index || index < 0)
            {
                // An index outside 0..count is refused unless the book is empty, in which case the
                // new paper goes to position 0.
                if (curFlipPageNum != 0)
                {
                    return;
                }
            }
            List<SinglePaper> listPage = new List<SinglePaper>(papers);
            // Clamps the index to 0..count. With 3 papers, index 3 appends and index 1 inserts
            // before the old second paper.
            int insertIndex = Mathf.Max(Mathf.Min(index, curFlipPageNum), 0);
            listPage.Insert(insertIndex, newPaper);
            papers = listPage.ToArray();
            UpdatePages();

            for (int i = 0; i < papers.Length; i++)
            {
                papers[i].page.name = "Page" + i;
            }
        }

        SinglePaper CreatePaper(RectTransform page)
        {
            if (page == null)
            {
                return null;
            }

            // The clone gets an Image and a Mask so the content is clipped to its rect. It also
            // gets a CanvasGroup, which ShowPage and HidePage fetch.
            RectTransform _clonePaper = Instantiate(pageRectTransform, transform);
            _clonePaper.name = "paper";
            Image image = _clonePaper.gameObject.AddComponent<Image>();
            image.type = Image.Type.Sliced;
            image.fillAmount = 1f;

            _clonePaper.gameObject.AddComponent<Mask>();

            CanvasGroup cg = _clonePaper.gameObject.AddComponent<CanvasGroup>();

            page.SetParent(_clonePaper);
            page.anchoredPosition = Vector2.zero;
            page.localScale = Vector3.one;

            return new SinglePaper(_clonePaper.gameObject);
        }

        public void DeletePaper(int index)
        {
            int curFlipPageNum = papers.Length;
            if (papers == null || curFlipPageNum <= index || index < 0)
            {
                return;
            }
            SinglePaper oldpaper = papers[index];
            List<SinglePaper> listPage = new List<SinglePaper>(papers);
            listPage.RemoveAt(index);
            papers = listPage.ToArray();
            UpdatePages();
            for (int i = 0; i < papers.Length; i++)
            {
                papers[i].page.name = "Page" + i;
            }
            // UpdatePages has already clamped currentPaper, so this only keeps it at least 0.
            // After the last paper is removed, the setter refuses 0.
            CurrentPaper = Mathf.Max(Mathf.Min(currentPaper, papers.Length - 1), 0);
            // The clone is only hidden at this point. Its GameObject, with the content page
            // inside, is destroyed later.
            StartCoroutine(SafeDelete(oldpaper));
        }

        IEnumerator SafeDelete(SinglePaper toDelete)
        {
            if (toDelete != null)
            {
                while (tweeing || pageDragging)
                {
                    yield return null;
                }
                Destroy(toDelete.page);
            }
        }

        [Serializable]
        public class SinglePaper
        {
            public GameObject page;

            public SinglePaper(GameObject pageGameObject)
            {
                page = pageGameObject;
            }
        }

        void ShowPage(GameObject page)
        {
            CanvasGroup cg = page.GetComponent<CanvasGroup>();
            cg.alpha = 1;
            cg.blocksRaycasts = true;
        }
        void HidePage(GameObject page)
        {
            CanvasGroup cg = page.GetComponent<CanvasGroup>();
            cg.alpha = 0;
            cg.blocksRaycasts = false;
            page.transform.SetAsFirstSibling();
        }

        void CopyTransform(Transform from, Transform to)
        {
            to.position = from.position;
            to.rotation = from.rotation;
            to.localScale = from.localScale;
        }
    }
}
