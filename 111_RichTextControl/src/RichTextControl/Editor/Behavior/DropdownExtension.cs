/*
 * Abstract base for components that fill a Dropdown on the same GameObject and reposition its
 * opened list. Awake caches the Dropdown, then runs OnInitialize before AddOptions, so a subclass
 * can load the data its options need. A pointer click then stretches the list across the control's
 * width and places it just below the control.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RichTextControl.Editor.Behavior
{
    /// <summary>
    /// 下拉选项扩展组件，用来操作Dropdawn 组件的数据更新
    /// </summary>
    public abstract class DropdownExtension : MonoBehaviour,IPointerClickHandler
    {
        protected Dropdown Dropdown;
        private void Awake()
        {
            Dropdown = gameObject.GetComponent<Dropdown>();
            // OnInitialize must run first, because the font list's AddOptions reads the names that
            // OnInitialize loads.
            OnInitialize();
            AddOptions();
        }

        /// <summary>
        /// 初始数据
        /// </summary>
        protected abstract void OnInitialize();
        /// <summary>
        /// 添加数据
        /// </summary>
        protected abstract void AddOptions();

        /// <summary>
        /// 初始层级显示
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(PointerEventData eventData)
        {
            Transform tmpTransform = transform.Find("Dropdown List");
            if (tmpTransform != null)
            {
                // 获取对象
                RectTransform rect = tmpTransform.GetComponent<RectTransform>();
                rect.offsetMax = new Vector2(0, rect.offsetMax.y);
                rect.offsetMin = new Vector2(-rect.sizeDelta.y / 2, rect.offsetMin.y);
                rect.anchorMax = Vector2.one;
                rect.anchorMin = new Vector2(0, 1);
                rect.pivot = Vector2.zero;
                // Both y anchors are at the top edge, so sizeDelta.y is the list's real height.
                float parentHeight = GetComponent<RectTransform>().sizeDelta.y;
                float mHeight = rect.sizeDelta.y;
                // With a bottom pivot, y = -(parentHeight + mHeight) puts the list's top at the
                // control's lower edge; for example, 30 and 200 give a bottom at -230 and a top at
                // -30.
                rect.anchoredPosition3D = new Vector3(0, -(parentHeight + mHeight), 0);
            }
        }
    }
}
