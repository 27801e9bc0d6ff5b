using UnityEngine;
using UnityEngine.UI;

namespace NotePlugin.BaseScripts.UITextDot
{
    /// <summary>
    /// Shortens the text of the Text beside it to what fits its rect's height, ending in strMore
    /// ("..."), whenever the text changes. The full text stays in FullText.
    /// </summary>
    public class UITextDot : MonoBehaviour
    {
        public string strMore = "...";

        private Text tvContent;
        private string strLastContent;

        public string FullText { get; private set; }

        private void Awake()
        {
            tvContent = GetComponent<Text>();
        }

        private void Update()
        {
            if (tvContent == null || tvContent.text == strLastContent)
            {
                return;
            }
            FullText = tvContent.text;
            float height = tvContent.rectTransform.rect.height;
            if (height > 0 && !string.IsNullOrEmpty(FullText) && tvContent.preferredHeight > height)
            {
                // The longest head of the text that fits together with strMore.
                int low = 0, high = FullText.Length - 1;
                while (low < high)
                {
                    int mid = (low + high + 1) / 2;
                    tvContent.text = FullText.Substring(0, mid) + strMore;
                    if (tvContent.preferredHeight > height)
                    {
                        high = mid - 1;
                    }
                    else
                    {
                        low = mid;
                    }
                }
                tvContent.text = FullText.Substring(0, low) + strMore;
            }
            strLastContent = tvContent.text;
        }
    }
}
