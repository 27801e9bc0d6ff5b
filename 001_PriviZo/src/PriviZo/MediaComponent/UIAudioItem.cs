/*
 * Forwards pointer enter, exit and click on an audio item, plus a bound button's click, to
 * optional external callbacks. It also ties an assigned control panel to the item's life: shown
 * when the item is enabled, hidden when disabled, destroyed with it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace PriviZo.MediaComponent
{
    public class UIAudioItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        #region 变量
        /// <summary>
        /// Owned by this item: activated and deactivated with it and destroyed in OnDestroy.
        /// </summary>
        private GameObject _controlPanel;
        #endregion

        public GameObject ControlPanel
        {
            get { return _controlPanel; }
            set { _controlPanel = value; }
        }

        void OnEnable()
        {
            if (_controlPanel)
            {
                _controlPanel.SetActive(true);
            }
        }

        void OnDisable()
        {
            if (_controlPanel)
            {
                _controlPanel.SetActive(false);
            }
        }

        #region 鼠标事件
        // 增加鼠标移入移出后响应 btnControl
        public UnityAction onPointerExit; // 鼠标退出事件回调函数
        public UnityAction onPointEnter; // 鼠标进入事件回调函数 
        public UnityAction onPointClick; // 鼠标点击事件回调函数 

        public void OnPointerEnter(PointerEventData eventData)
        {
            // 鼠标进入时，触发外部函数
            if (this.onPointEnter != null)
            {
                this.onPointEnter();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // 鼠标退出时，触发外部函数
            if (this.onPointerExit != null)
            {
                this.onPointerExit();
            }
        }

        // 点击选中item区域时，触发一个事件
        public void OnPointerClick(PointerEventData eventData)
        {
            // 鼠标点击时，触发外部函数
            if (this.onPointClick != null)
            {
                this.onPointClick();
            }
        }

        //为按钮绑定的点击函数
        public void OnButtonClick()
        {
            // A button click and a pointer click both raise onPointClick, so subscribers cannot
            // tell them apart.
            if(this.onPointClick != null)
            {
                this.onPointClick();
            }
        }

        #endregion

        void OnDestroy()
        {
            if (_controlPanel != null)
            {
                GameObject.Destroy(_controlPanel);
            }
        }
    }
}
