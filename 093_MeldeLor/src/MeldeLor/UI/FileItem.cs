/*
 * Tracks clicks on one file row of a SelectablePanel list and treats a second click within half a
 * second as a double click. It takes its hover, click and select colors from the nearest
 * SelectablePanel above it. On a double click it raises onDoubleClickEvent with the shown sprite's
 * name and then asks that panel to close itself.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace MeldeLor.UI
{
    public class FileItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private const float DOUBLE_CLICK_TIME = .5f;

        internal event Action<string> onDoubleClickEvent;

        Image background;
        Image icon;
        Text nameText;

        protected SelectablePanel selectablePanel;

        /// <summary>
        /// Starts at negative infinity so the first click can never count as a double click.
        /// </summary>
        private float prevTouchTime = float.NegativeInfinity;

        void Awake()
        {
            background = GetComponent<Image>();
            icon = transform.Find("Icon").GetComponent<Image>();
            nameText = transform.Find("Name").GetComponent<Text>();
            
            selectablePanel = GetComponentInParent<SelectablePanel>();
        }

        public void SetFile(Sprite icon, string name)
        {
            this.icon.sprite = icon;
            nameText.text = name;
        }
          
        public void OnPointerClick(PointerEventData eventData)
        {
            // Example: clicks at 10.0 s and 10.3 s differ by 0.3, which is under 0.5, so the
            // second click is a double click; real time is used, so Time.timeScale has no effect.
            if (Time.realtimeSinceStartup - prevTouchTime < DOUBLE_CLICK_TIME)
            {
                background.color = selectablePanel.selectColor;

                onDoubleClickEvent?.Invoke(icon.sprite.name);

                prevTouchTime = float.NegativeInfinity;

                selectablePanel.ClosePanel();//触发点击后删除打开的选择框
            }
            else
            {
                background.color = selectablePanel.clickColor;
                prevTouchTime = Time.realtimeSinceStartup;
            }
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            background.color = selectablePanel.hoverColor;
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            background.color = Color.white;
        }
    }
}
