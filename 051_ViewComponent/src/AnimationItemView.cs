/*
 * Drives one animated list item. It finds its text and child images, loads the icon sprite and the
 * progress animator controller from the asset bundle named in ViewManager, and forwards icon
 * clicks to its AnimationItemModel. The pointer triggers are attached to the icon object, so hover
 * and click react only over the icon. Setting SpriteName starts an asynchronous load, while
 * ProgressValue only toggles the progress object. OnCreate must run before any property is used,
 * because every field is filled there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Common;
using ResourceComponent;
using UniRx;
using UniRx.Triggers;
using System;

namespace ViewComponent
{
    public class AnimationItemView : ViewBase
    {
        private Button _btn;
        private Text _text;
        private Image _icon;
        private Image _progress;
        private Image _hoverIcon;
        private Sprite _sprite;
        private string _spriteName;
        private float _progressValue;

        public string ItemText
        {
            get { return _text.text; }
            set { _text.text = value; }
        }

        public float ProgressValue
        {
            set { SetProgress(value); }
            get { return _progressValue; }
        }

        public string SpriteName
        {
            get
            {
                return _spriteName;
            }
            set
            {
                _spriteName = value;
                SetCurrentSprite();
            }
        }

        public override void OnCreate()
        {
            base.OnCreate();
            _btn = GetComponentInChildren<Button>();
            _text = GetComponentInChildren<Text>();
            _icon = UIUtility.FindComponent<Image>("Icon", gameObject);
            _progress = UIUtility.FindComponent<Image>("Progress", gameObject);
            _hoverIcon = UIUtility.FindComponent<Image>("hover", gameObject);

            ShowHoverIcon(false);
            SetProgressAniamtion();
            SetProgress(0);

            {
                ObservablePointerClickTrigger clickTrigger = _icon.gameObject.AddComponent<ObservablePointerClickTrigger>();
                UniRx.IObservable<PointerEventData> clickObs = clickTrigger.OnPointerClickAsObservable();
                // Buffer closes a batch each time the throttled stream fires, which is 0.30 s
                // after the last click, so a burst of rapid clicks gives one OnBtnclick call:
                // three clicks 0.1 s apart produce one list of three and a single call.
                clickObs.Buffer(clickObs.Throttle(TimeSpan.FromSeconds(0.30f)))
                    .Subscribe(x => OnBtnclick());
            }

            {
                ObservablePointerEnterTrigger enterTrigger = _icon.gameObject.AddComponent<ObservablePointerEnterTrigger>();
                enterTrigger.OnPointerEnterAsObservable().Subscribe(_ => ShowHoverIcon(true));
            }

            {
                ObservablePointerExitTrigger exitTrigger = _icon.gameObject.AddComponent<ObservablePointerExitTrigger>();
                exitTrigger.OnPointerExitAsObservable().Subscribe(_ => ShowHoverIcon(false));
            }
        }

        private void OnBtnclick()
        {
            // Does nothing when the bound model is absent or is not an AnimationItemModel.
            AnimationItemModel itemModel = model as AnimationItemModel;
            if (itemModel != null)
            {
                itemModel.OnBtnClick();
            }
        }

        private void ShowHoverIcon(bool show)
        {
            _hoverIcon.enabled = show;
        }

        private void SetCurrentSprite()
        {
            string itemName = _spriteName;

            // The load is asynchronous, so the icon keeps its previous sprite until the callback
            // receives a result.
            ABManager.Instance.GetAssetFromAB<Sprite>(ViewManager.Instance.resABDir, ViewManager.Instance.resABName, itemName, (sprite, info) =>
            {
                if (sprite != null)
                {
                    _sprite = sprite;
                    _icon.sprite = sprite;
                    return;
                }

                //默认形态修正
                string[] parts = _spriteName.Split('_');
                // As a fallback, a name such as "foo_3" that fails to load is retried as "foo_0".
                // A name already ending in "_0", or one with no underscore or several, stops here,
                // so the recursion ends after at most one retry; _spriteName is rewritten, so
                // SpriteName then reports the fallback name.
                if(parts.Length == 2 && parts[1] != "0")
                {
                    _spriteName = parts[0] + "_0";
                    SetCurrentSprite();
                }
            });
        }

        private void SetProgressAniamtion()
        {
            // A fresh Animator is added on each call; its controller arrives later from the bundle
            // and stays unset if the load returns null.
            Animator animator = _progress.gameObject.AddComponent<Animator>();
            if (animator != null)
            {
                ABManager.Instance.GetAssetFromAB<RuntimeAnimatorController>(ViewManager.Instance.resABDir, ViewManager.Instance.resABName,
                    "Progress", (animCtrl, info) =>
                    {
                        if (animCtrl != null)
                        {
                            animator.runtimeAnimatorController = animCtrl;
                        }
                    });
            }
        }

        private void SetProgress(float value)
        {
            _progressValue = value;
            // Only positive values show the progress object: 0.5 shows it, while 0 or -1 hides it.
            // The value itself is kept for the getter.
            if (value > 0)
            {
                _progress.gameObject.SetActive(true);
            }
            else
            {
                _progress.gameObject.SetActive(false);
            }
        }
    }
}
