using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace EpubFactory.Scripts.Widget
{
    /// <summary>
    /// The inline images of an InteractiveText: each <c>&lt;quad name=SRC size=S width=W /&gt;</c> of its
    /// text gets an Image child of S x S*W (loaded through ResLoader by SRC); a click inside one reports
    /// the image with its source. The images are placed one after another from the text's top left,
    /// since the engine stand-in lays out no glyphs.
    /// </summary>
    public class InteractiveImage
    {
        private static readonly Regex sQuad = new Regex(@"<quad name=(.+?) size=(\d+(?:\.\d+)?) width=(\d+(?:\.\d+)?)\s*/>");
        private readonly GameObject mOwner;
        private readonly List<Image> mImages = new List<Image>();
        private readonly List<string> mSources = new List<string>();

        public InteractiveImage(GameObject owner)
        {
            mOwner = owner;
        }

        public void UpdateImage(string text)
        {
            MatchCollection matches = sQuad.Matches(text);
            float x = 0;
            for (int i = 0; i < matches.Count; i++)
            {
                string src = matches[i].Groups[1].Value;
                float size = float.Parse(matches[i].Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture);
                float width = float.Parse(matches[i].Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture);
                Image image;
                if (i < mImages.Count)
                {
                    image = mImages[i];
                }
                else
                {
                    GameObject go = new GameObject("QuadImage" + i, typeof(RectTransform));
                    go.transform.SetParent(mOwner.transform, false);
                    image = go.AddComponent<Image>();
                    mImages.Add(image);
                    mSources.Add(null);
                }
                image.gameObject.SetActive(true);
                RectTransform rt = image.rectTransform;
                rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0, 1);
                rt.sizeDelta = new Vector2(size * width, size);
                rt.anchoredPosition = new Vector2(x, 0);
                x += size * width;
                if (mSources[i] != src)
                {
                    mSources[i] = src;
                    Image target = image;
                    ResLoader.ResLoader.GetInstance().GetImage(src, texture =>
                    {
                        if (target != null && texture != null)
                        {
                            target.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        }
                    });
                }
            }
            for (int i = matches.Count; i < mImages.Count; i++)
            {
                mImages[i].gameObject.SetActive(false);
            }
        }

        public void UnableImage()
        {
            foreach (Image image in mImages)
            {
                image.gameObject.SetActive(false);
            }
        }

        public void OnPopulateMesh(VertexHelper v)
        {
            // The images are their own Image objects; the text's mesh gets nothing of them.
        }

        public bool OnPointerClick(Vector2 pos, Camera camera, out SelectedRectInfo info)
        {
            info = new SelectedRectInfo();
            for (int i = 0; i < mImages.Count; i++)
            {
                if (mImages[i].gameObject.activeSelf && RectTransformUtility.RectangleContainsScreenPoint(mImages[i].rectTransform, pos, camera))
                {
                    info.Type = SelectedRectInfo.SelectedRectType.Image;
                    info.Param = mSources[i];
                    return true;
                }
            }
            return false;
        }
    }
}
