/*
 * View side of the Button widget. OnAwake builds a Unity button under this object and finds its
 * image and text. OnStart copies the widget's current text and sprite into them and subscribes to
 * the widget's change events. OnDestroy unsubscribes, so the widget stops calling into a destroyed
 * view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    class UIButton : UIWidget<Button> 
    {
        public Button button => TargetWidget;
        
        private UnityEngine.UI.Button _button;
        
        private UnityEngine.UI.Image _image;

        private UnityEngine.UI.Text _text;
        
        protected override void OnAwake()
        {
            base.OnAwake();
            GameObject go = Factory.CreateButton();
            go.transform.SetParent(transform,false);
            
            _button = go.GetComponent<UnityEngine.UI.Button>();
            // GetComponentInChildren also searches the button object itself, so the first Image
            // found may be the button's own background.
            _image = go.GetComponentInChildren<UnityEngine.UI.Image>();
            _text = go.GetComponentInChildren<UnityEngine.UI.Text>();
        }

        protected override void OnStart()
        {
            base.OnStart();
            _button.onClick.AddListener(()=>
            {
                button.OnClick?.Invoke();
            });
            OnTextChanged(button.Text);
            OnSpriteChanged(button.Sprite);
            
            button.TextChangedEvent += OnTextChanged;
            button.SpriteChangedEvent += OnSpriteChanged;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            button.TextChangedEvent -= OnTextChanged;
            button.SpriteChangedEvent -= OnSpriteChanged;
        }

        private void OnTextChanged(string s)
        {
            // Reads button.Text rather than the argument, so the initial call from OnStart and
            // later event calls behave the same way.
            _text.text = button.Text;
        }

        private void OnSpriteChanged(Sprite sprite)
        {
            // A null sprite makes the image fully transparent instead of showing a plain white
            // box.
            _image.color = button.Sprite == null ? new Color(0, 0, 0, 0) : Color.white;
            _image.sprite = button.Sprite;
        }
    }
}
