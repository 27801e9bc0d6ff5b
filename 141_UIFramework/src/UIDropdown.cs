/*
 * Holds a dropdown control's settings in a UIDropdownData: an integer Value plus five part
 * references (template, caption text, caption image, item text and item image). Each reference is
 * kept as a path relative to a root Transform. Set methods turn a live component into that path
 * with Tools.GetPathByRoot, and Get methods turn the stored path back into a component with
 * Tools.FindTarget under the root the caller passes. Every accessor first checks that ControlData
 * is a UIDropdownData; if it is not, getters return 0 or null and setters do nothing. A path means
 * something only against the root it was built from, so Get and Set should be given the same root.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    /// <summary>
    /// UI下拉框
    /// </summary>
    public class UIDropdown : UISelectable
    {
        /// <summary>
        /// Reads and writes UIDropdownData.value. If ControlData holds another data type, the
        /// getter falls back to 0 and the setter is ignored.
        /// </summary>
        public int Value
        {
            get
            {
                int v = 0;
                if (ControlData is UIDropdownData)
                {
                    v = (ControlData as UIDropdownData).value;
                }
                return v;
            }
            set
            {
                if (ControlData is UIDropdownData)
                {
                    (ControlData as UIDropdownData).value = value;
                }
            }
        }

        /// <summary>
        /// The base constructor runs first, and the typed data object is assigned to ControlData
        /// only after it. Every accessor below depends on that assignment.
        /// </summary>
        public UIDropdown() : base()
        {
            ControlData = new UIDropdownData();
        }

        public UIDropdown(int id) : base(id)
        {
            ControlData = new UIDropdownData();
        }

        /// <summary>
        /// Sets the name of the prefab this control is built from. It is skipped when ControlData
        /// is null.
        /// </summary>
        public override void SetPrefabName()
        {
            if (ControlData != null)
            {
                ControlData.prefabName = "BaseDropdown";
            }
        }

        /// <summary>
        /// Resolves the stored template path under root. It returns null without a lookup when
        /// ControlData is not a UIDropdownData, and otherwise returns whatever Tools.FindTarget
        /// yields for that path.
        /// </summary>
        public RectTransform GetTemplate(Transform root)
        {
            RectTransform t = null;
            if (ControlData is UIDropdownData)
            {
                string path = (ControlData as UIDropdownData).template;
                t = Tools.FindTarget<RectTransform>(path, root);
            }
            return t;
        }

        /// <summary>
        /// A null template or root leaves the stored path as it was; nothing is cleared.
        /// </summary>
        public void SetTemplate(RectTransform template, Transform root)
        {
            if (template != null && root != null)
            {
                if (ControlData is UIDropdownData)
                {
                    // GetPathByRoot fills this through ref, starting from the empty string.
                    string path = string.Empty;
                    Tools.GetPathByRoot(template.transform, root, ref path);
                    (ControlData as UIDropdownData).template = path;
                }
            }
        }

        public Text GetCaptionText(Transform root)
        {
            Text t = null;
            if (ControlData is UIDropdownData)
            {
                string path = (ControlData as UIDropdownData).captionText;
                t = Tools.FindTarget<Text>(path, root);
            }
            return t;
        }

        /// <summary>
        /// Follows the same pattern as SetTemplate: the caption Text's transform becomes a path
        /// relative to root, stored only when both arguments are non-null.
        /// </summary>
        public void SetCaptionText(Text captionText, Transform root)
        {
            if (captionText != null && root != null)
            {
                if (ControlData is UIDropdownData)
                {
                    string path = string.Empty;
                    Tools.GetPathByRoot(captionText.transform, root, ref path);
                    (ControlData as UIDropdownData).captionText = path;
                }
            }
        }

        public Image GetCaptionImage(Transform root)
        {
            Image img = null;
            if (ControlData is UIDropdownData)
            {
                string path = (ControlData as UIDropdownData).captionImage;
                img = Tools.FindTarget<Image>(path, root);
            }
            return img;
        }

        public void SetCaptionImage(Image captionImage, Transform root)
        {
            if (captionImage != null && root != null)
            {
                if (ControlData is UIDropdownData)
                {
                    string path = string.Empty;
                    Tools.GetPathByRoot(captionImage.transform, root, ref path);
                    (ControlData as UIDropdownData).captionImage = path;
                }
            }
        }

        /// <summary>
        /// Item text and item image each have their own stored path, resolved the same way as the
        /// caption parts.
        /// </summary>
        public Text GetItemText(Transform root)
        {
            Text t = null;
            if (ControlData is UIDropdownData)
            {
                string path = (ControlData as UIDropdownData).itemText;
                t = Tools.FindTarget<Text>(path, root);
            }
            return t;
        }

        public void SetItemText(Text itemText, Transform root)
        {
            if (itemText != null && root != null)
            {
                if (ControlData is UIDropdownData)
                {
                    string path = string.Empty;
                    Tools.GetPathByRoot(itemText.transform, root, ref path);
                    (ControlData as UIDropdownData).itemText = path;
                }
            }
        }

        public Image GetItemImage(Transform root)
        {
            Image img = null;
            if (ControlData is UIDropdownData)
            {
                string path = (ControlData as UIDropdownData).itemImage;
                img = Tools.FindTarget<Image>(path, root);
            }
            return img;
        }

        public void SetItemImage(Image itemImage, Transform root)
        {
            if (itemImage != null && root != null)
            {
                if (ControlData is UIDropdownData)
                {
                    string path = string.Empty;
                    Tools.GetPathByRoot(itemImage.transform, root, ref path);
                    (ControlData as UIDropdownData).itemImage = path;
                }
            }
        }
    }
}
