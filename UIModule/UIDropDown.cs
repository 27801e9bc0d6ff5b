// Company library UIModule: UIDropDown. A click on the control opens its list (child "List"), one object a name added by
// AddOption/AddInsertOption and made by InstantiateOption/InstantiateInsertOption, each holding a Text; a click on an item
// raises OnValueChange with that click's pointer data (pointerEnter is the item). The caller reads the item's text and
// sets the caption. extendDelegate runs each time the list opens (to fill options late).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIModule
{
    public class UIDropDown : Selectable, IPointerClickHandler
    {
        [Serializable] public class DropDownEvent : UnityEvent<PointerEventData> { }

        public class OptionItem
        {
            public string Name;
            public Sprite Logo;
            public bool IsInsert;
            public OptionItem(string name, Sprite logo) { Name = name; Logo = logo; }
        }

        public Text m_CaptionText;
        public Image m_Logo;
        public string m_CurrentSelect;
        public Action extendDelegate;

        public readonly List<OptionItem> listOption = new List<OptionItem>();
        public readonly List<OptionItem> listInsertOption = new List<OptionItem>();

        private readonly DropDownEvent _onValueChange = new DropDownEvent();
        public DropDownEvent OnValueChange { get { return _onValueChange; } }

        private Transform _list;

        protected override void Awake()
        {
            base.Awake();
            if (m_CaptionText == null)
            {
                var caption = transform.Find("Label");
                m_CaptionText = caption != null ? caption.GetComponent<Text>() : null;
            }
            if (m_Logo == null)
            {
                var logo = transform.Find("Logo");
                m_Logo = logo != null ? logo.GetComponent<Image>() : null;
            }
        }

        private Transform List
        {
            get
            {
                if (_list == null)
                {
                    _list = transform.Find("List");
                    if (_list == null)
                    {
                        var go = new GameObject("List", typeof(RectTransform));
                        go.transform.SetParent(transform, false);
                        _list = go.transform;
                    }
                    _list.gameObject.SetActive(false);
                }
                return _list;
            }
        }

        public void ClearOptions() { listOption.Clear(); ClearContent(); }

        public void ClearListOptions() { listInsertOption.Clear(); }

        public void AddOption(string name, Sprite logo = null) { listOption.Add(new OptionItem(name, logo)); }

        public void AddInsertOption(string name, Sprite logo, bool isInsert) { listInsertOption.Add(new OptionItem(name, logo) { IsInsert = isInsert }); }

        /// <summary>Removes the list's item objects (the option names stay).</summary>
        public void ClearContent()
        {
            var list = List;
            for (int i = list.childCount - 1; i >= 0; i--) Destroy(list.GetChild(i).gameObject);
        }

        public void InstantiateOption() { Build(listOption); }

        public void InstantiateInsertOption() { Build(listInsertOption); }

        private void Build(List<OptionItem> options)
        {
            foreach (var option in options)
            {
                var item = new GameObject(option.Name, typeof(RectTransform));
                item.transform.SetParent(List, false);
                item.AddComponent<UIDropDownItem>().Owner = this;
                if (option.Logo != null) item.AddComponent<Image>().sprite = option.Logo;
                var label = new GameObject("Text", typeof(RectTransform));
                label.transform.SetParent(item.transform, false);
                label.AddComponent<Text>().text = option.Name;
            }
        }

        public void Show()
        {
            if (extendDelegate != null) extendDelegate();
            List.gameObject.SetActive(true);
        }

        public void Hide() { List.gameObject.SetActive(false); }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable()) return;
            if (List.gameObject.activeSelf) Hide();
            else Show();
        }

        internal void Choose(PointerEventData eventData)
        {
            if (IsInteractable()) _onValueChange.Invoke(eventData);
        }
    }

    /// <summary>One option of a UIDropDown's list: a click is the owner's value change.</summary>
    public class UIDropDownItem : MonoBehaviour, IPointerClickHandler
    {
        public UIDropDown Owner;

        public void OnPointerClick(PointerEventData eventData) { if (Owner != null) Owner.Choose(eventData); }
    }

    /// <summary>Shows a background while the pointer is over a button (child "ActiveBg"); switched off with the button.</summary>
    public class BtnHoverActiveBg : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public GameObject ActiveBg;

        public void OnPointerEnter(PointerEventData eventData) { if (enabled && ActiveBg != null) ActiveBg.SetActive(true); }

        public void OnPointerExit(PointerEventData eventData) { if (ActiveBg != null) ActiveBg.SetActive(false); }
    }
}
