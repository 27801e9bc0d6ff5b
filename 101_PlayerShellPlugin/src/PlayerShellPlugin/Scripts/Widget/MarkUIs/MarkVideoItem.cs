/*
 * Shows one video as a collapsible row that lists its chapters. InitData builds a hidden
 * MarkChapterItem for each chapter from a template child, and each chapter ends where the next one
 * begins. SetTotalTime supplies the last chapter's end, UpdateTime forwards the play time to every
 * chapter, and a click on the row toggles the list. A click on a chapter comes back through
 * OnClickChapter and reaches the caller's callback along with this item's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PlayerShellPlugin.Scripts.Widget.MarkUIs
{
    public class MarkVideoItem : MonoBehaviour
    {
        [SerializeField]
        private Image arrowImage;
        [SerializeField]
        private Text chapterTitleText;
        [SerializeField]
        private GameObject sectionItemTemplate;

        private VideoTag.VideoTagInfo videoTagInfo;
        private LayoutElement layoutElement;
        private bool isOpen = false;
        private List<MarkChapterItem> sectionItems = new List<MarkChapterItem>();
        private float videoLength = 0;
        private string fileName = "";

        private UnityAction<string, int> callBack;

        private void Awake()
        {
            // The children are looked up by name here, which replaces whatever was assigned to the
            // serialized fields.
            arrowImage = transform.Find("Arrow").GetComponent<Image>();
            chapterTitleText = transform.Find("ChapterTitle").GetComponent<Text>();
            sectionItemTemplate = transform.Find("SectionItem").gameObject;
            sectionItemTemplate.gameObject.SetActive(false);

            Button button = gameObject.GetComponent<Button>();
            button.onClick.AddListener(OnClick);

            layoutElement = transform.GetComponent<LayoutElement>();
        }

        void OnClick()
        {
            isOpen = !isOpen;
            if (isOpen)
            {
                // The height is 56 units for the header plus 48 per chapter, so three chapters
                // give 200.
                layoutElement.preferredHeight = 56 + 48 * sectionItems.Count;
                for (int i = 0; i < sectionItems.Count; i++)
                {
                    sectionItems[i].gameObject.SetActive(true);
                }
            }
            else
            {
                layoutElement.preferredHeight = 56;
                for (int i = 0; i < sectionItems.Count; i++)
                {
                    sectionItems[i].gameObject.SetActive(false);
                }
            }
        }

        public void InitData(string name, VideoTag.VideoTagInfo data, UnityAction<string, int> _callback)
        {
            videoTagInfo = data;
            chapterTitleText.text = name;
            fileName = name;
            callBack = _callback;

            for (int i = 0; i < sectionItems.Count; i++)
            {
                Destroy(sectionItems[i].gameObject);
            }
            sectionItems.Clear();

            // Clones copy the template's active state, so with the template active each
            // MarkChapterItem is added to an active object, and Unity runs that component's Awake
            // before InitData is called on it.
            sectionItemTemplate.gameObject.SetActive(true);
            for (int i = 0; i < videoTagInfo.Chapters.Count; i++)
            {
                var itemGo = Instantiate(sectionItemTemplate, sectionItemTemplate.transform.parent);
                // Each clone sits 48 units below the previous one, matching the per-chapter height
                // used in OnClick; the third clone is 96 units below the template.
                itemGo.transform.localPosition = new Vector3(itemGo.transform.localPosition.x, itemGo.transform.localPosition.y - i * 48, itemGo.transform.localPosition.z);
                var itemChapter = itemGo.AddComponent<MarkChapterItem>();
                itemChapter.InitData(videoTagInfo.Chapters[i], OnClickChapter);
                sectionItems.Add(itemChapter);
                if (i + 1 < videoTagInfo.Chapters.Count)
                {
                    itemChapter.HasNext = true;
                    // The last chapter gets no end time here; SetTotalTime sets it.
                    itemChapter.EndTime = videoTagInfo.Chapters[i + 1].BeginTime;
                }
                itemGo.gameObject.SetActive(false);
            }
            sectionItemTemplate.gameObject.SetActive(false);
        }

        public void SetTotalTime(float totalTime)
        {
            videoLength = totalTime;
            // If this is called before InitData, or the video has no chapters, only the length is
            // stored.
            if (sectionItems.Count > 0)
            {
                sectionItems[sectionItems.Count - 1].EndTime = totalTime;
            }
        }

        public void UpdateTime(float curTime)
        {
            for (int i = 0; i < sectionItems.Count; i++)
            {
                sectionItems[i].UpdateTime(curTime);
            }
        }

        public void OnClickChapter(int time)
        {
            // A null callback makes chapter clicks do nothing.
            if (callBack != null)
                callBack(fileName, time);
        }
    }
}
