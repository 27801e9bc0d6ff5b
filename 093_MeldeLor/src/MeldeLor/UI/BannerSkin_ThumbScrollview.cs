/*
 * Builds a horizontal strip of sprite thumbnails and pages it by shifting the content's anchored
 * x. Awake finds the two page buttons and the content object, which the paging handlers, ItemSize
 * and AddItems all use, so Awake must run first. AddItems replaces every child with one Image,
 * Button and ThumbItem per sprite, stores each list position as Index, and keeps the Buttons in
 * Items. OnLeftButtonClick or OnRightButtonClick fires only when a click actually shifts the
 * content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class ThumbItem : MonoBehaviour
    {
        public int Index;
        Sprite _sprite = null;
        /// <summary>
        /// The setter needs an Image on the same object; AddItems adds the Image before assigning
        /// the sprite.
        /// </summary>
        public Sprite Sprite
        {
            get { return _sprite; }
            set
            {
                _sprite = value;
                GetComponent<Image>().sprite = _sprite;
            }
        }
    }
    public class ThumbScrollview : MonoBehaviour
    {
        Transform _content;
        RectTransform _contentRect;
        Button _lbtn;
        Button _rbtn;
        public Vector2 ItemSize
        {
            get { return _itemSize; }
            set
            {
                _itemSize = value;
                ResizeChildItems();
            }
        }
        /// <summary>
        /// Resizes existing children only; items created later get ItemSize in AddItems.
        /// </summary>
        void ResizeChildItems()
        {
            for (int i = 0; i < _content.childCount; i++)
            {
                _content.GetChild(i).GetComponent<RectTransform>().sizeDelta = ItemSize;
            }
        }
        void Awake()
        {
            _lbtn = transform.Find("Lbtn").GetComponent<Button>();
            _rbtn = transform.Find("Rbtn").GetComponent<Button>();
            // GetComponentInChildren also checks this object, so content is the first
            // ContentSizeFitter on it or below it.
            _content = GetComponentInChildren<ContentSizeFitter>().transform;
            _contentRect = _content.GetComponent<RectTransform>();
            _lbtn.onClick.AddListener(OnPrePage);
            _rbtn.onClick.AddListener(OnNextPage);
        }
        private void OnPrePage()
        {
            // Moves one Step right while the content is left of the origin, then clamps at 0: with
            // Step 40, x = -20 becomes 20 and is reset to 0.
            if (_contentRect.anchoredPosition.x < 0)
            {
                _contentRect.anchoredPosition = new Vector2(_contentRect.anchoredPosition.x + Step, 0);
                OnLeftButtonClick?.Invoke();
            }
            if (_contentRect.anchoredPosition.x > 0)
            {
                _contentRect.anchoredPosition = Vector2.zero;
            }
        }
        private void OnNextPage()
        {
            // Clamps first, then moves: with content width 100 and Step 40, x = -80 becomes -120,
            // and the next click clamps it to -100, which is not greater than -100, so nothing
            // shifts and no callback fires.
            if (_contentRect.anchoredPosition.x < -_contentRect.sizeDelta.x)
            {
                _contentRect.anchoredPosition = new Vector2(-_contentRect.sizeDelta.x, 0);
            }
            if (_contentRect.anchoredPosition.x > -_contentRect.sizeDelta.x)
            {
                _contentRect.anchoredPosition = new Vector2(_contentRect.anchoredPosition.x - Step, 0);
                OnRightButtonClick?.Invoke();
            }
        }
        private Vector2 _itemSize = new Vector2(40, 30);
        public int Step { get; set; } = 40;
        public List<Button> Items { get; set; } = new List<Button>();
        public Action OnLeftButtonClick;
        public Action OnRightButtonClick;
        public void AddItems(List<Sprite> data)
        {
            ClearItems();
            for (int i = 0; i < data.Count; i++)
            {
                GameObject itemObj = new GameObject("Item");
                Image image = itemObj.AddComponent<Image>();
                Button itemBtn = itemObj.AddComponent<Button>();
                ThumbItem thumbitem = itemObj.AddComponent<ThumbItem>();
                thumbitem.Index = i;
                thumbitem.Sprite = data[i];
                // SetParent keeps the world transform by default, so scale and z are reset
                // afterwards to sit the item flat at unit scale in the content.
                itemObj.transform.SetParent(_content);
                RectTransform rect = itemObj.GetComponent<RectTransform>();
                rect.sizeDelta = ItemSize;
                itemObj.transform.localScale = Vector3.one;
                rect.anchoredPosition3D = new Vector3(rect.anchoredPosition.x, rect.anchoredPosition.y, 0);
                Items.Add(itemBtn);
            }
        }

        public int CurrentClickIndex(int index)
        {
            return index;
        }

        void ClearItems()
        {
            if (_content.childCount == 0) return;
            // Walks backwards because DestroyImmediate removes each child at once and shifts the
            // indices after it.
            for (int i = _content.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(_content.GetChild(i).gameObject);
            }
            Items.Clear();
        }
    }
}
