/*
 * Toggles a menu when the book page is tapped on mobile. Init runs once: it stores the menu, turns
 * off raycasts on this object's Image so taps pass through, and subscribes to
 * "On_Click_Book_NonInteract"; OnDestroy unsubscribes. A visible menu hides on any tap.
 */
using Welrazo.MessageHelper;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using utils;

namespace EBookPlugin.Scripts.EBookUI
{
    [RequireComponent(typeof(EventTrigger))]
    public class MiddleCheckArea : MonoBehaviour
    {
        private bool _hasInit;
        private RectTransform _rectTransform;
        private GameObject _targetMenu;
        private Image _img;

        void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _img = GetComponent<Image>();
        }
        public void Init(GameObject targetMenu)
        {
            if (_hasInit)
            {
                return;
            }

            _img.raycastTarget = false;
            _targetMenu = targetMenu;
            MessageHelper.AddListener<Vector2>("On_Click_Book_NonInteract", OnClickBookNoninteract);

            _hasInit = true;
        }


        //点击书页触发的菜单的显示和隐藏...
        void OnClickBookNoninteract(Vector2 pos)
        {
            if (!EBookUtils.isMobile || _targetMenu == null)
                return;

            if (_targetMenu.activeInHierarchy)
            {
                _targetMenu.SetActive(!_targetMenu.activeInHierarchy);
                return;
            }

            // Integer division: on a 1080-pixel-wide screen only taps with x strictly between 360
            // and 720 open the menu.
            var width = Screen.width / 3;

            if (pos.x > width && pos.x < width * 2)
            {
                _targetMenu.SetActive(!_targetMenu.activeInHierarchy);
            }
        }

        private void OnDestroy()
        {
            MessageHelper.RemoveListener<Vector2>("On_Click_Book_NonInteract", OnClickBookNoninteract);
        }
    }

}
