using UnityEngine;

namespace EBookPlugin.Scripts.BookController
{
    /// <summary>
    /// The book background's layout on the desktop (added by EBookMain once a book is loaded): it
    /// keeps the background's size and place as they were when added, and Reset (the default match
    /// mode, EBookController.SetBookDefaultMatchMode) puts the background back there after zooming
    /// or full screen moved it.
    /// </summary>
    public class BookBgAdaptive : MonoBehaviour
    {
        private RectTransform _rect;
        private Vector2 _sizeDelta;
        private Vector2 _anchoredPosition;
        private Vector3 _localScale;

        private void Awake()
        {
            _rect = GetComponent<RectTransform>();
            if (_rect != null)
            {
                _sizeDelta = _rect.sizeDelta;
                _anchoredPosition = _rect.anchoredPosition;
                _localScale = _rect.localScale;
            }
        }

        public void Reset()
        {
            if (_rect == null)
                return;
            _rect.sizeDelta = _sizeDelta;
            _rect.anchoredPosition = _anchoredPosition;
            _rect.localScale = _localScale;
        }
    }
}
