/*
 * Small book tile for the mobile UI that tells a short tap, a long press and a selection tap apart
 * using pointer events. OnPointerDown starts a timer that Update advances each frame, and once it
 * passes one second LongClickAction fires once. On release, a short press that never left the tile
 * flips the check box when toggle mode is on. OnPointerClick opens the book through OpenBookAcion
 * only when toggle mode is off. Init must run before the other members, because it finds the
 * cover, name and toggle widgets.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NDPluginsKit.UISystem;
using PersonResourcesPlugin.Scripts.Common;

namespace PersonResourcesPlugin.Scripts.View.MobileUI
{
    public class SmallBookItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerClickHandler
    {
        Image _cover;
        Text _name;
        Toggle _toggle;
        BookItemInfo _info;
        /// <summary>
        /// Long-press threshold in seconds, compared with the running sum of Time.deltaTime.
        /// </summary>
        const float LONGCLICKTIME = 1;
        float _timer = 0;
        bool _isPointerDown = false;
        bool _isPointerExit = false;

        public bool IsToggleState = false;

        public BookItemInfo Info
        {
            get
            {
                return _info;
            }
            set
            {                     
                _info = value;
            }
        }
        public Action<BookItemInfo> OpenBookAcion = null;

        public Action LongClickAction;
        public Action<bool> ToggleStateChange;

        void Update()
        {
            if (_isPointerDown)
            {
                _timer += Time.deltaTime;
                if (_timer > LONGCLICKTIME)
                {
                    if(LongClickAction != null)
                    {
                        LongClickAction();
                    }
                    // Clearing only _isPointerDown stops further firing but keeps _timer above the
                    // threshold, so the following OnPointerUp is not also counted as a short tap.
                    _isPointerDown = false;
                }
            }
        }

        public void Init(BookItemInfo info)
        {
            _cover = gameObject.GetComponent<Image>();
            FrameworkUIBind fb = new FrameworkUIBind(this.transform);
            _name = fb.GetComponent<Text>("BookItemName");
            _toggle = fb.GetComponent<Toggle>("BookItemToggle");

            if (_toggle)
            {
                // Each Init call adds one more listener; the toggle's new value is forwarded to
                // ToggleStateChange when that is set.
                _toggle.onValueChanged.AddListener(value =>
                {
                    if (ToggleStateChange != null)
                    {
                        ToggleStateChange(value);
                    }
                });
            }
            SetInfo(info);
        }

        private void SetInfo(BookItemInfo info)
        {
            Info = info;
            if(Info == null)
            {
                return;
            }
            if (_name)
            {
                _name.text = info.name;
            }
        }

        public void SetActiveName(bool isActive)
        {
            if (_name)
            {
                _name.gameObject.SetActive(isActive);
            }
        }

        public void SetActiveToggle(bool isActive)
        {
            if (_toggle)
            {
                _toggle.gameObject.SetActive(isActive);
                // Toggle mode changes only when the toggle exists, so a tile without one always
                // behaves as a plain tap target.
                IsToggleState = isActive;
            }
        }

        public void SetToggleState(bool isOn)
        {
            if (_toggle)
            {
                _toggle.isOn = isOn;
            }
        }

        public bool GetToggleState()
        {
            if (_toggle == null) return false;

            // A hidden or disabled toggle reads as unselected even if its isOn is still true.
            if (!_toggle.isActiveAndEnabled) return false;

            return _toggle.isOn;
        }

        public void ReverseToggleState()
        {
            if (_toggle)
            {
                _toggle.isOn = !_toggle.isOn;
            }
        }


        public void SetCover()
        {
            if (Info == null || string.IsNullOrEmpty(Info.bookId))
            {
                return; 
            }

            SingleTon<ImageLoader>.Instance.LoadImageByGuid(Info.bookId, delegate (Texture2D texture2D)
            {
                // A missing texture keeps the current sprite; otherwise the whole texture becomes
                // a centre-pivot sprite on the tile's own Image.
                if (texture2D == null)
                {
                    return;
                }
                Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
                _cover.sprite = sprite;

            });
        }

        /// <summary>
        /// 点击restview时是否允许穿透
        /// </summary>
        /// <param name="isInteract"></param>
        public void SetInteract(bool isInteract)
        {
            var restview = this.GetComponent<Image>();
            if (restview)
            {
                // With raycastTarget off, the Image no longer catches pointer events, so they
                // reach whatever lies behind it.
                restview.raycastTarget = isInteract;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            _isPointerExit = false;
            _isPointerDown = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Example: held 0.3 s in toggle mode without leaving the tile, _timer is 0.3, which is
            // below 1, so the check box flips; held 1.2 s, the long press has already fired and
            // nothing flips.
            if(_timer < LONGCLICKTIME && !_isPointerExit)
            {
                if (IsToggleState)
                {
                    ReverseToggleState();
                }
            }

            _timer = 0;
            _isPointerDown = false;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving the tile cancels the press, so no long press can fire and the next release
            // is not treated as a tap.
            _timer = 0;
            _isPointerDown = false;
            _isPointerExit = true;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsToggleState)
            {
                return;
            }

            if (OpenBookAcion != null)
            {
                OpenBookAcion(Info);
            }
        }
    }
}
