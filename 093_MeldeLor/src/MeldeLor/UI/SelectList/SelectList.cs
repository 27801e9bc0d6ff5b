/*
 * Keeps a set of toggle items built from a hidden template child in step with the list's settings.
 * Rebuild runs from Start or on any Count change. It destroys the items, copies the template Count
 * times, restores labels by index from the stored labels, then calls ApplyStyle, which sets the
 * check sprite and joins or leaves the toggle group. Handlers set on the template in Awake push
 * its look and label colours to the items, so changes made before Awake do not spread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// A list of Count items ("Content/Item i", made from the "Template" item, which stays active so the designer's
    /// controls on it keep working, but is shrunk to nothing) in the Radio style (one item chosen at a time, the check
    /// icon SelectIcon.SpriteOne) or the Checkbox style (any number chosen, SpriteTwo). Each new item is handed to
    /// OnAddItem. The template item's look goes to every item when it changes.
    /// </summary>
    public class SelectList : MonoBehaviour
    {
        public enum SelectListStyle
        {
            Radio = 0,
            Checkbox = 1,
        }

        [SerializeField]
        private int _count = 3;
        [SerializeField]
        private float _spacing = 5f;
        [SerializeField]
        private SelectListStyle _currentStyle = SelectListStyle.Radio;
        [SerializeField]
        private bool _interactable = true;
        private readonly List<string> _labels = new List<string>();
        /// <summary>
        /// Set by Rebuild, so Start skips building when Count was already set.
        /// </summary>
        private bool _built;

        /// <summary>
        /// Called for each new item right after it is copied and named, before its label,
        /// interactable and on state are set, so those values override any the handler sets.
        /// </summary>
        public Action<GameObject> OnAddItem;

        public TwoSprite SelectIcon { get; } = new TwoSprite();

        public List<SelectItem> ItemList { get; } = new List<SelectItem>();

        /// <summary>
        /// Found by path at each access; throws if there is no "Template" child or it has no
        /// SelectItem.
        /// </summary>
        public SelectItem TemplateItem => transform.Find("Template").GetComponent<SelectItem>();

        private Transform Content => transform.Find("Content");

        public int Count
        {
            get { return _count; }
            // Every set rebuilds all items, so their on states are lost: going from 3 to 5
            // destroys the 3 and makes 5 unchecked items.
            set { _count = Mathf.Max(0, value); Rebuild(); }
        }

        public float Spacing
        {
            get { return _spacing; }
            set
            {
                _spacing = value;
                // Only applied when Content has a horizontal or vertical layout group; the value
                // is kept either way and reapplied by Rebuild.
                var layout = Content.GetComponent<HorizontalOrVerticalLayoutGroup>();
                if (layout != null) layout.spacing = value;
            }
        }

        public SelectListStyle CurrentStyle
        {
            get { return _currentStyle; }
            set { _currentStyle = value; ApplyStyle(); }
        }

        public bool Interactable
        {
            get { return _interactable; }
            set
            {
                _interactable = value;
                foreach (var item in ItemList) item.Toggle.interactable = value;
            }
        }

        public List<string> ItemLabels
        {
            // Read from the items, so it has Count entries whatever the number of stored labels.
            get { return ItemList.Select(item => item.Label).ToList(); }
            set
            {
                if (value == null) return;
                _labels.Clear();
                // Stored labels outlive rebuilds: extra labels wait for a larger Count, and items
                // past a shorter list get the default name.
                _labels.AddRange(value);
                for (int i = 0; i < ItemList.Count; i++) ItemList[i].Label = LabelOf(i);
            }
        }

        public void SetItemLabel(int index, string label)
        {
            while (_labels.Count <= index) _labels.Add(LabelOf(_labels.Count));
            // Padding first fills any gap with default names: with 2 stored labels, index 4 adds
            // defaults for 2, 3 and 4, then replaces 4. An index past the items throws on the next
            // line after the label is stored.
            _labels[index] = label;
            ItemList[index].Label = label;
        }

        private void Awake()
        {
            var template = TemplateItem;
            // Zero scale hides the template while it stays active.
            template.transform.localScale = Vector3.zero;
            // Each item copies the template's whole look, not just the changed property.
            template.OnLookChanged = () => { foreach (var item in ItemList) item.CopyLook(TemplateItem); };
            template.OnNormalColorChanged = color => { foreach (var c in ItemColors()) c.NormalColor = color; };
            template.OnHighlightedColorChanged = color => { foreach (var c in ItemColors()) c.HightLightColor = color; };
            template.OnPressedColorChanged = color => { foreach (var c in ItemColors()) c.PressColor = color; };
            template.OnDisabledColorChanged = color => { foreach (var c in ItemColors()) c.DisableColor = color; };
            // A new check sprite is reapplied to all items at once.
            SelectIcon.OnSpriteChanged.AddListener((slot, sprite) => ApplyStyle());
        }

        private void Start()
        {
            if (!_built) Rebuild();
        }

        private IEnumerable<ColorBlock> ItemColors()
        {
            return ItemList.Select(item => item.GetComponent<TextSelectableColor>()).Where(c => c != null).Select(c => c.ColorBlock);
        }

        private string LabelOf(int index)
        {
            // A label with no stored entry is the fixed prefix followed by index + 1, so index 0
            // gets 1.
            return index < _labels.Count ? _labels[index] : "选项" + (index + 1);
        }

        /// <summary>Makes the items anew from the template, keeping their labels by index.</summary>
        private void Rebuild()
        {
            _built = true;
            // Immediate destruction takes old items out of Content before the new copies are
            // added.
            foreach (var item in ItemList) DestroyImmediate(item.gameObject);
            ItemList.Clear();
            var template = TemplateItem;
            for (int i = 0; i < _count; i++)
            {
                var go = Instantiate(template.gameObject, Content, false);
                go.name = "Item " + i;
                // The copy inherits the template's zero scale, so it is restored here.
                go.transform.localScale = Vector3.one;
                OnAddItem?.Invoke(go);
                var item = go.GetComponent<SelectItem>();
                // Without this, a look change on one item would be passed on as if it were the
                // template's.
                item.OnLookChanged = null;
                item.Label = LabelOf(i);
                item.Toggle.interactable = _interactable;
                // Starts unchecked without raising the toggle's value event.
                item.Toggle.SetIsOnWithoutNotify(false);
                ItemList.Add(item);
            }
            Spacing = _spacing;
            ApplyStyle();
        }

        private void ApplyStyle()
        {
            var group = Content.GetComponent<ToggleGroup>();
            var radio = _currentStyle == SelectListStyle.Radio;
            var icon = radio ? SelectIcon.SpriteOne : SelectIcon.SpriteTwo;
            // The template is included so items copied later carry the current check sprite; a
            // null sprite leaves the existing one.
            foreach (var item in ItemList.Concat(new[] { TemplateItem }))
            {
                var check = item.Toggle.graphic as Image;
                if (check != null && icon != null) check.sprite = icon;
            }
            // In the group a chosen item turns the others off, so of several chosen the last stays.
            foreach (var item in ItemList) item.Toggle.group = radio ? group : null;
        }
    }
}
