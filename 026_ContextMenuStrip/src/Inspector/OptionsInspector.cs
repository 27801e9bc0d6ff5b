/*
 * Binds the options section: spacing and item-height fields, add-item and add-splitline buttons,
 * and a list view of the container's entries. The list's DataSource mirrors container.Items by
 * index. Active rebuilds it from Items, each add appends the entry the container returns, and
 * removing a submenu copies the container's entry back at that index. List-view callbacks for
 * removing an entry and for adding or removing a submenu reach the container by index.
 */
using ContextMenuStrip.Inspector.ListView;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace ContextMenuStrip.Inspector
{
    internal class OptionsInspector
    {
        private readonly GameObject _insepctor;
        private readonly ContextMenuContainer _container;
        private readonly InputField _heightInputField;
        private readonly InputField _spacingInputField;
        private ListMenuStripItemsView _listViews;

        public OptionsInspector(GameObject inspector, ContextMenuContainer container, IColorPicker colorPicker)
        {
            this._insepctor = inspector;
            this._container = container;
            this._spacingInputField = inspector.transform.Find("SpacingItemHeight/Horizontal/InputField").GetComponent<InputField>();
            this._heightInputField = inspector.transform.Find("ItemHeight/Horizontal/InputField").GetComponent<InputField>();
            this._listViews = inspector.transform.Find("ListStripItems").gameObject.AddComponent<ListMenuStripItemsView>();

            // Plain assignment replaces any handler already set on the list view.
            _listViews.OnRemoveStripItemEvent = OnRemoveItemHandler;
            _listViews.OnAddChildrenMenuStripEvent = OnAddChildrenMenuStripHandler;
            _listViews.OnRemoveChildrenMenuStripEvent = OnRemoveChildrenMenuStripHandler;
            Bind();
        }

        public void Active()
        {
            _spacingInputField.text = _container.Spacing.ToString(CultureInfo.InvariantCulture);
            _heightInputField.text = _container.ItemHeight.ToString(CultureInfo.InvariantCulture);
            // Clearing and then refilling in order keeps the list indexes equal to the Items
            // indexes.
            _listViews.DataSource.Clear();
            foreach (var item in _container.Items)
            {
                _listViews.DataSource.Add(item);
            }
        }

        private void Bind()
        {
            _spacingInputField.onValueChanged.AddListener(OnSpcaingInputFieldValueChange);
            _heightInputField.onValueChanged.AddListener(OnItemHeightValueChange);
            
            //按钮
            var btnAdd = _insepctor.transform.Find("OperationAddGroup/BtnAdd").GetComponent<Button>();
            var btnAddLine = _insepctor.transform.Find("OperationAddGroup/BtnAddLine").GetComponent<Button>();
            
            btnAdd.onClick.AddListener(OnAddContextMenuStripItemClick);
            btnAddLine.onClick.AddListener(OnAddSplitlineStripItemClick);
        }

        private void OnRemoveItemHandler(int index, ContextMenuComponent item)
        {
            // This handler updates only the container; it does not touch the DataSource entry.
            _container.Remove(index);
        }

        private void OnAddChildrenMenuStripHandler(int index, ContextMenuComponent item)
        {
            // These are exact type checks: a submenu container or a splitline throws
            // NotSupportedException, so only other entries can get a submenu.
            if (item.GetType() == typeof(SubContextMenuContainer))
                throw new NotSupportedException("不支持SubContextmenuContainer 再创建二级菜单");
            if (item.GetType() == typeof(ContextMenuSplitlineStrip))
                throw new NotSupportedException("分割线不支持创建二级菜单");
            _container.CreteSubContextMenuStrip(index);
        }

        private void OnRemoveChildrenMenuStripHandler(int index, ContextMenuComponent item)
        {
            _container.RemoveSubContextMenuStrip(index);
            // After removal the container's entry at this index can be a different object, so the
            // list entry is refreshed from Items.
            _listViews.DataSource[index] = _container.Items[index];
        }

        private void OnSpcaingInputFieldValueChange(string val)
        {
            float spacing = 0f;
            // Unparseable text is ignored; parsing uses invariant culture.
            if (!float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out spacing))
            {
                return;
            }
            // A negative spacing is refused by writing the stored value back into the field.
            if (spacing < 0.0f)
            {
                _spacingInputField.text = _container.Spacing.ToString(CultureInfo.InvariantCulture);
            }
            else
                this._container.Spacing = spacing;
        }

        private void OnItemHeightValueChange(string val)
        {
            float height = 0f;
            if (!float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out height))
            {
                return;
            }

            // Example: "-3" restores the stored height in the field, while "24" sets ItemHeight to
            // 24.
            if (height < 0.0f)
            {
                _heightInputField.text =
                    _container.ItemHeight.ToString(CultureInfo.InvariantCulture);
            }
            else
                _container.ItemHeight = height;
        }

        //added
        private void OnAddSplitlineStripItemClick()
        {
            // The new splitline is appended last in both places, so indexes stay aligned.
            var spliteline = this._container.AddDefaultSplitline();
            _listViews.DataSource.Add(spliteline);
        }

        private void OnAddContextMenuStripItemClick()
        {
            var stripItem = this._container.AddDefaultItem();
            _listViews.DataSource.Add(stripItem);
        }
    }
}
