/*
 * Turns a SliderExtension's track into evenly spaced nodes and keeps its value on them. SetTarget
 * must come first; LoadStyle then clones "Node/Template" into "Node/NodeGroup" once per node,
 * labels, tints and sprites the nodes, and snaps the current value. The slider's change calls
 * (min, max, whole numbers, value, direction, transition status) keep labels, rotation, look and
 * value in step. _nodes is the list every helper walks, so the label and text helpers do nothing
 * until nodes are loaded, and UnloadStyle empties it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// A track split into SliderDefine.NodeSegment segments (at least 2): one node per segment end,
    /// cloned from "Node/Template" into "Node/NodeGroup", each labelled with its value. The value
    /// snaps to the nearest node.
    /// </summary>
    public class NodeSliderStyle : ISliderStyle, ISliderEvent
    {
        private SliderExtension _target;
        private readonly List<GameObject> _nodes = new List<GameObject>();
        private NodeTypeEnum _nodeTypeEnum = SliderDefine.NodeTypeEnum;
        private bool _showLabel;
        private bool _disabled;

        public NodeTypeEnum NodeTypeEnum
        {
            get { return _nodeTypeEnum; }
            set
            {
                _nodeTypeEnum = value;
                UpdateNodeIcon();
            }
        }

        private int _nodeSegment = SliderDefine.NodeSegment;
        private Color _nodeNormalColor = Color.white;
        private Color _nodeDisableColor = Color.white;

        /// <summary>The number of segments (SliderDefine.NodeSegment at first); a change rebuilds loaded nodes.</summary>
        public int NodeSegment
        {
            get { return _nodeSegment; }
            set
            {
                if (_nodeSegment == value) return;
                _nodeSegment = value;
                // A non-empty _nodes means the style is loaded, so it is rebuilt now; otherwise
                // the next LoadStyle picks up the new count. Unloading first keeps the old nodes
                // from staying beside the new ones.
                if (_target != null && _nodes.Count > 0)
                {
                    UnloadStyle();
                    LoadStyle();
                }
            }
        }

        /// <summary>The tint of the nodes while the slider is enabled.</summary>
        public Color NodeNormalColor
        {
            get { return _nodeNormalColor; }
            set { _nodeNormalColor = value; UpdateNodeIcon(); }
        }

        /// <summary>The tint of the nodes while the slider is disabled.</summary>
        public Color NodeDisableColor
        {
            get { return _nodeDisableColor; }
            set { _nodeDisableColor = value; UpdateNodeIcon(); }
        }

        /// <summary>
        /// Clamped so a stored 0, 1 or negative count still gives 2 segments (3 nodes), and i /
        /// Segment never divides by zero.
        /// </summary>
        private int Segment { get { return Mathf.Max(2, _nodeSegment); } }

        public void SetTarget(SliderExtension sliderExtension)
        {
            _target = sliderExtension;
        }

        public void LoadStyle()
        {
            // Needs the target to have a "Node" child holding "Template" and "NodeGroup".
            var nodeRoot = _target.transform.Find("Node");
            nodeRoot.gameObject.SetActive(true);
            var template = nodeRoot.Find("Template").gameObject;
            var group = nodeRoot.Find("NodeGroup");
            // Runs Segment + 1 times so both ends get a node: with 4 segments, x is 0, 0.25, 0.5,
            // 0.75 and 1.
            for (var i = 0; i <= Segment; i++)
            {
                var node = Object.Instantiate(template, group, false);
                node.name = "Node" + i;
                node.SetActive(true);
                var rect = node.GetComponent<RectTransform>();
                var x = (float)i / Segment;
                rect.anchorMin = new Vector2(x, 0.5f);
                rect.anchorMax = new Vector2(x, 0.5f);
                // Zeroing the position after setting both anchors to one point centres the node on
                // that fraction of the track.
                rect.anchoredPosition = Vector2.zero;
                _nodes.Add(node);
            }
            // Order matters: labels need the nodes, ShowLabel reapplies the remembered visibility
            // to the new texts, and the value is snapped last.
            UpdateLabels();
            ShowLabel(_showLabel);
            UpdateNodeIcon();
            OnValueChanged(_target.Value);
        }

        public void UnloadStyle()
        {
            // DestroyImmediate removes the nodes at once, so they are gone before a following
            // LoadStyle adds new ones to the same group.
            foreach (var node in _nodes) Object.DestroyImmediate(node);
            _nodes.Clear();
            var nodeRoot = _target.transform.Find("Node");
            if (nodeRoot != null) nodeRoot.gameObject.SetActive(false);
        }

        public void ShowLabel(bool show)
        {
            // Kept so nodes built by a later LoadStyle get the same label visibility.
            _showLabel = show;
            foreach (var text in Texts()) text.gameObject.SetActive(show);
        }

        /// <summary>
        /// Nodes show the normal or disabled sprite of their shape from the slider's NodeIcon, tinted with the
        /// normal or disabled node colour.
        /// </summary>
        public void UpdateNodeIcon()
        {
            if (_target == null) return;
            // The tint is applied even without a NodeIcon; sprites change only when one is set.
            foreach (var node in _nodes) node.GetComponent<Image>().color = _disabled ? _nodeDisableColor : _nodeNormalColor;
            if (_target.NodeIcon == null) return;
            var icon = _target.NodeIcon;
            Sprite sprite;
            if (_nodeTypeEnum == NodeTypeEnum.Circle)
                sprite = _disabled ? icon.CircleDisableSprite : icon.CircleNormalSprite;
            else
                sprite = _disabled ? icon.RectangleDisableSprite : icon.RectangleNormalSprite;
            foreach (var node in _nodes) node.GetComponent<Image>().sprite = sprite;
        }

        public void UpdateTextOffset(Vector2 offset) { foreach (var t in Texts()) t.rectTransform.anchoredPosition = offset; }
        public void UpdateTextFont(Font font) { foreach (var t in Texts()) t.font = font; }
        public void UpdateTextFontStyle(FontStyle fontStyle) { foreach (var t in Texts()) t.fontStyle = fontStyle; }
        public void UpdateTextFontSize(int fontSize) { foreach (var t in Texts()) t.fontSize = fontSize; }
        public void UpdateTextColor(Color color) { foreach (var t in Texts()) t.color = color; }

        public void OnTranstionStausChanged(TranstionStaus staus)
        {
            var disabled = staus == TranstionStaus.Disabled;
            // Any status other than Disabled counts as enabled; a repeat of the current state does
            // not re-skin.
            if (disabled == _disabled) return;
            _disabled = disabled;
            UpdateNodeIcon();
        }

        public void OnDirectionChanged(Slider.Direction direction)
        {
            // Labels stay upright while the slider is turned.
            var angle = direction == Slider.Direction.LeftToRight || direction == Slider.Direction.RightToLeft ? 0 : -90;
            foreach (var t in Texts()) t.rectTransform.localRotation = Quaternion.Euler(0, 0, angle);
        }

        /// <summary>
        /// A new min or max moves every node value, so labels are rewritten and the value is
        /// snapped again; a change of whole numbers only rewrites labels.
        /// </summary>
        public void OnMinChanged(float min) { UpdateLabels(); OnValueChanged(_target.Value); }
        public void OnMaxChanged(float max) { UpdateLabels(); OnValueChanged(_target.Value); }
        public void OnWholeNumbersChanged(bool isWholeNumbers) { UpdateLabels(); }

        public void OnValueChanged(float value)
        {
            // Example: min 0, max 10, 4 segments, value 6: InverseLerp gives 0.6, times 4 is 2.4,
            // rounded to node 2, whose value is 5.
            var snapped = NodeValue(Mathf.RoundToInt(Mathf.InverseLerp(_target.MinValue, _target.MaxValue, value) * Segment));
            // Writes only when off a node; a snapped value maps to itself, so a repeat call stops
            // here.
            if (Mathf.Abs(snapped - value) > Mathf.Epsilon) _target.Value = snapped;
        }

        private float NodeValue(int i)
        {
            // Node i sits at i / Segment of the range: min 0, max 10, 4 segments, node 3 is 7.5.
            return Mathf.Lerp(_target.MinValue, _target.MaxValue, (float)i / Segment);
        }

        private void UpdateLabels()
        {
            for (var i = 0; i < _nodes.Count; i++)
            {
                // The true argument also finds labels that ShowLabel has hidden.
                var text = _nodes[i].GetComponentInChildren<Text>(true);
                if (text != null) text.text = NumberFormat.Format(NodeValue(i));
            }
        }

        /// <summary>
        /// Skips nodes without a Text, so the text setters touch only nodes that have one.
        /// </summary>
        private IEnumerable<Text> Texts()
        {
            foreach (var node in _nodes)
            {
                var text = node.GetComponentInChildren<Text>(true);
                if (text != null) yield return text;
            }
        }
    }
}
