using System.Collections.Generic;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace EBookPlugin.Scripts.Utils
{
    /// <summary>
    /// The reader's shared mask: a full-size image put behind a panel (a dialog named by its type name,
    /// or any transform) that dims what lies behind and takes its clicks, until closed under the same
    /// key. Its parent is the info's Canvas, else the panel's parent; a SiblingIndex of 0 or more places
    /// it there, -1 just behind the panel.
    /// </summary>
    public class PublicMask
    {
        public class PublicMaskInfo
        {
            public Color ImageColor = Color.clear;
            public Material Material;
            public int SiblingIndex = -1;
            public Transform Canvas;

            public PublicMaskInfo()
            {
            }

            public PublicMaskInfo(Color color)
            {
                ImageColor = color;
            }
        }

        private static PublicMask _instance;
        public static PublicMask Instance
        {
            get { return _instance ?? (_instance = new PublicMask()); }
        }

        private readonly Dictionary<object, GameObject> _masks = new Dictionary<object, GameObject>();
        private Material _backBlurMat;

        /// <summary>The blurred-backdrop material the reader's model and web-page masks use.</summary>
        public Material BackBlurMat
        {
            get { return _backBlurMat ?? (_backBlurMat = new Material(Shader.Find("UI/BackBlur"))); }
        }

        /// <summary>Masks behind the open dialog whose type is named panelName (or, with none, under info.Canvas).</summary>
        public void OpenPanel(string panelName, PublicMaskInfo info)
        {
            var dlg = FrameworkUIManager.GetInstance().ListVLBaseDlg.Find(d => d != null && d.GetType().Name == panelName);
            Open(panelName, dlg != null ? dlg.transform : null, info ?? new PublicMaskInfo());
        }

        public void OpenPanel(Transform panel, PublicMaskInfo info = null)
        {
            Open(panel, panel, info ?? new PublicMaskInfo());
        }

        public void ClosePanel(string panelName)
        {
            Close(panelName);
        }

        public void ClosePanel(Transform panel)
        {
            Close(panel);
        }

        private void Open(object key, Transform panel, PublicMaskInfo info)
        {
            Close(key);
            Transform parent = info.Canvas != null ? info.Canvas : (panel != null ? panel.parent : null);
            if (parent == null)
            {
                Debug.LogWarning("PublicMask: nothing to put the mask of " + key + " under");
                return;
            }
            var go = new GameObject("PublicMask", typeof(RectTransform));
            var rect = (RectTransform)go.transform;
            rect.SetParent(parent, false);
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            rect.anchoredPosition = Vector2.zero;
            var image = go.AddComponent<Image>();
            image.color = info.ImageColor;
            image.material = info.Material;
            image.raycastTarget = true;
            if (info.SiblingIndex >= 0)
                rect.SetSiblingIndex(info.SiblingIndex);
            else if (panel != null && panel.parent == parent)
                rect.SetSiblingIndex(panel.GetSiblingIndex());
            _masks[key] = go;
        }

        private void Close(object key)
        {
            GameObject go;
            if (_masks.TryGetValue(key, out go))
            {
                _masks.Remove(key);
                if (go)
                    Object.Destroy(go);
            }
        }
    }
}
