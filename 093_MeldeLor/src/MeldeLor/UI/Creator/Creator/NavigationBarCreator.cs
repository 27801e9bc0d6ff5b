/*
 * Builds a 300×30 navigation bar: a root with an Image, a "Back" button anchored to the left
 * middle, and a 60-wide title text centred in the bar. Create stores the root in _self, and
 * SetDefaultLayout works only on that stored object. SetDefaultLayout must therefore come after
 * Create and after the bar has a parent, because it docks the bar to the parent's top edge and
 * records the parent as the bar's current window.
 */
using System;
using MeldeLor.UI.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.Creator.Creator {
    public class NavigationBarCreator : ControlCreator {
        private readonly Vector2 _size = new Vector2(300, 30);
        private const string ControlName = "NavigationBar";

        private GameObject _self;
        
        public override GameObject Create() {
            var go = UICreator.CreateUIElementRoot(ControlName, _size);

            // Centres the bar on its anchors until SetDefaultLayout repositions it.
            go.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            go.AddComponent<Image>();

            CreateBackButton(go);

            CreateTitle(go);

            _self = go;
            return go;
        }

		public override GameObject Create(GameObject target)
		{
			throw new System.NotSupportedException();
		}

		private void CreateTitle(GameObject root) {
            var creator = new UguiTextCreator();
            var text = creator.Create();
            text.transform.SetParent(root.transform);

            var rect = text.GetComponent<RectTransform>();
            // The title is 60 wide and as tall as the bar, centred both ways.
            rect.sizeDelta = new Vector2(60, _size.y);
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.anchoredPosition3D = Vector3.zero;

            var t = text.GetComponent<Text>();
            t.text = "标题";
            t.alignment = TextAnchor.MiddleCenter;
        }

        private void CreateBackButton(GameObject root) {
            var creator = new UguiButtonCreator();
            var btn = creator.Create();
            btn.transform.SetParent(root.transform);

            var rect = btn.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(40, 25);
            rect.anchorMin = new Vector2(0, 0.5f);
            rect.anchorMax = new Vector2(0, 0.5f);
            // Anchored to the bar's left middle and shifted 20 to the right, so the 40×25 button
            // sits near the left edge instead of straddling it.
            rect.anchoredPosition3D = new Vector3(20, 0, 0);

            var text = btn.GetComponentInChildren<Text>();
            text.alignment = TextAnchor.MiddleCenter;
            text.text = "Back";
            // A dark grey label, 0x32 of 255 on each channel.
            text.color = new Color(0x32/255f, 0x32/255f, 0x32/255f);
        }

        public void SetDefaultLayout() {
            var rect = _self.GetComponent<RectTransform>();
            // Anchors run along the top edge across the full width; zero horizontal offsets make
            // the bar exactly as wide as its parent.
            rect.anchorMin = new Vector2(0, 1);
            rect.anchorMax = Vector2.one;
            rect.offsetMax = new Vector2(0, rect.offsetMax.y);
            rect.offsetMin = new Vector2(0, rect.offsetMin.y);

            // For the 30-high bar this is y = -15, which lowers the bar by half its height from
            // the top anchor.
            rect.anchoredPosition3D = new Vector3(0, -_size.y/2, 0);

            var bar = _self.AddComponent<NavigationBar>();
            // Reads the parent of _self, so this throws if the bar has not been parented yet.
            bar.CurrentWindow = _self.transform.parent.gameObject;
        }
    }
}
