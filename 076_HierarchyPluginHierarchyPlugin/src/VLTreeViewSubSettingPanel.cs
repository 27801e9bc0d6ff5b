/*
 * A pop-up panel that lists setting toggles. VLTreeViewSubSettingParam holds one row's label,
 * callbacks and starting state. Setup reuses rows in itemList, making more from itemPrefab as
 * needed, fills and shows one row per param, sizes the panel to the row count, hides and detaches
 * any spare rows, and moves the panel to a given rect's height. SetItemPrefab must run before
 * Setup, since it supplies both the prefab and the row height.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using HierarchyPlugin.HierarchyPlugin;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewSubSettingParam
    {
        public delegate void OnItemSelected();

        public string text;
        public OnItemSelected onToggleOn;
        public OnItemSelected onToggleOff;
        public bool isDefaultOn;

        public VLTreeViewSubSettingParam(string _text, OnItemSelected _onToggleOn, OnItemSelected _onToggleOff, bool _isDefaultOn)
        {
            text = _text;
            onToggleOn = _onToggleOn;
            onToggleOff = _onToggleOff;
            isDefaultOn = _isDefaultOn;
        }
    }

    [RequireComponent(typeof(ToggleGroup))]
    public class VLTreeViewSubSettingPanel : MonoBehaviour
    {
        [SerializeField]
        private RectTransform rectTrans;

        [SerializeField]
        private ToggleGroup toggleGroup;

        [SerializeField]
        private GameObject itemPrefab;

        private float itemHeight;

        [SerializeField]
        private float verticalBorder = 4f;

        private List<VLTreeViewSubSettingItem> itemList = new List<VLTreeViewSubSettingItem>();

        public void Setup(List<VLTreeViewSubSettingParam> items, RectTransform rect)
        {
            int i = 0;
            for (; i < items.Count; ++i)
            {
                // Rows are only ever added, never destroyed, so itemList grows to the largest
                // param count seen.
                if (i >= itemList.Count)
                {
                    AddItem();
                }
                // Clones of the inactive prefab start inactive; the row is activated before its
                // Setup so its Awake has already fetched the toggle and added the listener.
                itemList[i].gameObject.SetActive(true);
                itemList[i].Setup(items[i].text, items[i].onToggleOn, items[i].isDefaultOn, items[i].onToggleOff);
                // In a ToggleGroup only one visible row can be on at a time.
                itemList[i].Toggle.group = toggleGroup;
            }

            //计算panel高度
            rectTrans.sizeDelta = new Vector2(rectTrans.sizeDelta.x, i * itemHeight + verticalBorder * 2);

            //未被使用的item隐藏并去掉toggle引用的group以方便父节点对Toggle regist进行隐藏处理
            for (; i < itemList.Count; ++i)
            {
                itemList[i].gameObject.SetActive(false);
                itemList[i].Toggle.group = null;
            }

            //移动到指定位置
            rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, rect.anchoredPosition.y);
        }

        private void AddItem()
        {
            GameObject item = Instantiate<GameObject>(itemPrefab);
            if (item)
            {
                VLTreeViewSubSettingItem itemCom = item.GetComponent<VLTreeViewSubSettingItem>();
                itemList.Add(itemCom);

                // SetParent without a second argument keeps the world transform, which can change
                // local scale, so scale is reset afterwards.
                item.transform.SetParent(this.gameObject.transform);
                item.transform.localScale = Vector3.one;
            }
        }

        public void SetRectTrans(RectTransform rec)
        {
            rectTrans = rec;
            rectTrans = gameObject.GetComponent<RectTransform>();
        }

        public void SetToggleGroup(ToggleGroup togGroup)
        {
            toggleGroup = togGroup;
            toggleGroup = gameObject.GetComponent<ToggleGroup>();
        }

        public void SetItemPrefab(GameObject go)
        {
            itemPrefab = go;
            // The row height comes from the prefab's LayoutElement, which the prefab must have.
            // The prefab is deactivated so the template itself is never shown and its clones start
            // inactive.
            itemHeight = itemPrefab.GetComponent<LayoutElement>().preferredHeight;
            itemPrefab.SetActive(false);

            // A prefab without VLTreeViewSubSettingItem gets one wired to its Toggle and first
            // child Text, so every clone carries the references the row needs.
            if (itemPrefab.GetComponent<VLTreeViewSubSettingItem>() == null)
            {
                VLTreeViewSubSettingItem item = itemPrefab.AddComponent<VLTreeViewSubSettingItem>();
                item.Toggle = itemPrefab.GetComponent<Toggle>();
                item.Text = itemPrefab.GetComponentInChildren<Text>();
            }
        }
    }
}
