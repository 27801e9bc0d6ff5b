/*
 * Turns mobile taps into page navigation. After Init registers the component with the mouse
 * dispatcher, a tap on the left third of the screen flips to the previous page and a tap on the
 * right third flips to the next page. A tap in the middle shows or hides the given menu.
 */
using basecode;
using UnityEngine;

namespace EBookPlugin.Scripts.EBookUI
{
    public class MobilePageCheckArea : MonoBehaviour, IMouseMsgHandler
    {
        private bool _hasInit = false;
        private GameObject _targetMenu;

        public void Init(GameObject targetMenu)
        {
            if (_hasInit)
                return;
            _targetMenu = targetMenu;
            MouseMsgDispatcher.Instance.RegistHandler(this);
            _hasInit = true;
        }
        public bool HandlePointerDown(Vector3 mousePosition, MOUSE_BUTTON mouseButton)
        {
            return false;
        }

        public bool HandlePointerUp(Vector3 mousePosition, MOUSE_BUTTON mouseButton)
        {
            return false;
        }

        public bool HandlePointerClick(Vector3 mousePosition, MOUSE_BUTTON mouseButton)
        {
            // Screen.width / 3 is integer division, so a 1000-pixel screen gives 333: x below 333
            // goes back, and x above 666 goes forward.
            float widthParts = Screen.width / 3;
            if (mousePosition.x < widthParts)
                DlgWindowMgr.GetInstance().OnClickPrevious();
            else if (mousePosition.x > widthParts * 2)
                DlgWindowMgr.GetInstance().OnClickNext();
            else if (mousePosition.x >= widthParts && mousePosition.x <= widthParts * 2)
            {
                if (_targetMenu)
                    _targetMenu.SetActive(!_targetMenu.activeInHierarchy);
            }
            return true;
        }
    }
}
