/*
 * Wraps the SelectList component on the same object as an editable control, forwarding its style,
 * spacing, count and labels straight to that component. OnAwake must run before anything else,
 * since it finds the SelectList, gives it OnAddItem as its item-added callback, and adds a
 * SelectListItemTemplateControl to the "Template" child. OnStart then prepares that template's
 * icon sprites. For JSON, the label list is held in Labels: OnSerialize copies the SelectList
 * labels into Labels before writing, and OnDeserialized pushes them back after reading.
 */
using Autofac;
using MeldeLor.UI;
using UnityEngine;
using Tomato.Exceptions;
using Common._3dpControl;
using UICommon._3dpControl;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityImage;
using UnityToggle;

// 080's map of this control fills the parts saved through its non-public [JsonProperty] members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("080_JsonMap")]

namespace SelectListControl
{
    [RegisterAttribute(typeof(IControl), "SelectListControl")]
    public class SelectListControl : Control
    {
        /// <summary>
        /// Null until OnAwake. Every forwarding property below dereferences it, so none of them can
        /// be used before the control has awoken.
        /// </summary>
        private SelectList _selectList;

        public UnityImage.UnityImage Background { get; set; }

        public SelectListItemTemplateControl TemplateControl { get; set; }

        public bool Interactable
        {
            get { return _selectList.Interactable; }
            set { _selectList.Interactable = value; }
        }

        public SelectList.SelectListStyle CurrentStyle
        {
            get { return _selectList.CurrentStyle; }
            set { _selectList.CurrentStyle = value; }
        }

        public float Spacing
        {
            get { return _selectList.Spacing; }
            set { _selectList.Spacing = value; }
        }

        public int Count
        {
            get { return _selectList.Count; }
            set { _selectList.Count = value; }
        }

        [JsonIgnore]
        public List<string> ItemLabels
        {
            get { return _selectList.ItemLabels; }
            set { _selectList.ItemLabels = value; }
        }

        /// <summary>
        /// Only written in OnSerialize and only read in OnDeserialized, so between those calls it
        /// can lag behind ItemLabels.
        /// </summary>
        [JsonProperty]
        internal List<string> Labels { get; set; }

        [JsonIgnore]
        public List<SelectItem> SelectItems => _selectList.ItemList;

        protected override void OnAwake()
        {
            base.OnAwake();

            _selectList = transform.GetComponent<SelectList>();
            _selectList.OnAddItem = OnAddItem;

            // Find returns null if there is no "Template" child, and reading gameObject then
            // throws, so the control's prefab must contain that child.
            TemplateControl = transform.Find("Template").gameObject.AddComponent<SelectListItemTemplateControl>();
            // Init must follow at once, because OnStart reads ItemIconAsset, which Init creates.
            TemplateControl.Init(_selectList);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // AllocSprite only fills empty slots, so icon assets already set by deserialization or
            // a skin are kept.
            TemplateControl.ItemIconAsset.AllocSprite();
        }

        private void OnAddItem(GameObject go)
        {
            // Any UnityToggle and template control on the added item are removed with
            // DestroyImmediate, so they are gone within this call rather than at the end of the
            // frame.
            var toggle = go.GetComponent<UnityToggle.UnityToggle>();
            if (toggle)
                DestroyImmediate(toggle);

            var template=go.GetComponent<SelectListItemTemplateControl>();
            if (template)
                DestroyImmediate(template);
        }

        public void SetItemLabel(int index, string label) {
            _selectList.SetItemLabel(index,label);
        }


        public override void OnSerialize()
        {
            base.OnSerialize();
            // This must run before the JSON write, or Labels would be saved with stale or null
            // labels.
            Labels = ItemLabels;
        }

        public override void OnDeserialized()
        {
            base.OnDeserialized();
            ItemLabels = Labels;
        }

    }
}
