using System;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

namespace ContextMenuStrip.Inspector.ListView
{
    /// <summary>
    /// The editor panel's list of a menu's rows (DataSource): one row a menu row, cloned from the inactive
    /// "Template" child ("Text", "BtnRemove", "BtnAddChildren", "BtnRemoveChildren") and named "Item N". Its
    /// buttons raise the events with the row's index and entry; a removed entry leaves DataSource here. The
    /// sub-menu buttons show only where they apply (an item without, or with, a sub-menu).
    /// </summary>
    internal class ListMenuStripItemsView : MonoBehaviour
    {
        private GameObject _template;

        public ObservableCollection<ContextMenuComponent> DataSource { get; } = new ObservableCollection<ContextMenuComponent>();

        public Action<int, ContextMenuComponent> OnRemoveStripItemEvent { get; set; }
        public Action<int, ContextMenuComponent> OnAddChildrenMenuStripEvent { get; set; }
        public Action<int, ContextMenuComponent> OnRemoveChildrenMenuStripEvent { get; set; }

        private void Awake()
        {
            _template = transform.Find("Template").gameObject;
            _template.SetActive(false);
            DataSource.CollectionChanged += (sender, e) => Rebuild();
        }

        private void Rebuild()
        {
            for (var i = transform.childCount - 1; i >= 0; i--)
            {
                var child = transform.GetChild(i).gameObject;
                if (child != _template) DestroyImmediate(child);
            }
            for (var i = 0; i < DataSource.Count; i++) CreateRow(i, DataSource[i]);
        }

        private void CreateRow(int index, ContextMenuComponent entry)
        {
            var row = Instantiate(_template, transform);
            row.name = "Item " + (index + 1);
            row.SetActive(true);

            var sub = entry as SubContextMenuContainer;
            var item = sub != null ? sub.ItemUpLevel : entry as ContextMenuItemStrip;
            var label = row.transform.Find("Text").GetComponent<Text>();
            label.text = item == null ? "分割线" : item.Button.GetComponentInChildren<TextControl.TextControl>().Text + (entry.HasSubMenuStrip ? " >" : string.Empty);

            Bind(row, "BtnRemove", true, () =>
            {
                OnRemoveStripItemEvent?.Invoke(index, entry);
                DataSource.RemoveAt(index);
            });
            Bind(row, "BtnAddChildren", item != null && !entry.HasSubMenuStrip, () =>
            {
                OnAddChildrenMenuStripEvent?.Invoke(index, entry);
                Rebuild();
            });
            Bind(row, "BtnRemoveChildren", item != null && entry.HasSubMenuStrip, () =>
            {
                OnRemoveChildrenMenuStripEvent?.Invoke(index, entry);
                Rebuild();
            });
        }

        private static void Bind(GameObject row, string name, bool visible, Action onClick)
        {
            var button = row.transform.Find(name).gameObject;
            button.SetActive(visible);
            button.GetComponent<Button>().onClick.AddListener(() => onClick());
        }
    }
}
