/*
 * Colors the text of a dropdown option when it is selected and resets it when it is deselected.
 * The pointer handlers are empty. Unity sends pointer down, up and click events only to the first
 * object up the hierarchy that implements them, so such events stop here and do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EBookPlugin.Scripts.Utils
{
    public class Dropdown_settings : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, ISelectHandler, IDeselectHandler
    {
        public void OnPointerEnter(PointerEventData eventData)
        {
        }
        public void OnPointerExit(PointerEventData eventData)
        {
        }
        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
        }

        public void OnDisable()
        {
        }

        public void OnDestroy()
        {
        }

        /// <summary>
        /// The option component and its Text are found by searching the selected object and its
        /// active children, so the first Text found is the one that is recolored.
        /// </summary>
        public void OnSelect(BaseEventData eventData)
        {
            if (eventData != null && eventData.selectedObject != null)
            {
                // 查找存在的选项
                var dropdown = eventData.selectedObject.GetComponentInChildren<Dropdown_settings>();
                if (dropdown != null)
                {
                    // 获取子级文本组件, 设置高亮颜色
                    dropdown.gameObject.GetComponentInChildren<Text>().color = new Color(0.92156863f, 0.40392157f, 0.27058825f, 1);
                }
            }
        }

        /// <summary>
        /// Deselect reads eventData.selectedObject the same way, so it recolors whatever object the
        /// event data reports as selected at that moment.
        /// </summary>
        public void OnDeselect(BaseEventData eventData)
        {
            if (eventData != null && eventData.selectedObject != null)
            {
                // 查找存在的选项
                var dropdown = eventData.selectedObject.GetComponentInChildren<Dropdown_settings>();
                if (dropdown != null)
                {
                    // 获取子级文本组件, 设置默认颜色
                    dropdown.gameObject.GetComponentInChildren<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
                }
            }
        }
    }
}
