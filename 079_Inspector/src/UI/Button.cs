/*
 * Holds the data of an inspector button: its text, its sprite and a click callback. Text and
 * Sprite raise their change events only when the new value differs from the old one. The view
 * class named in the WidgetDrawer attribute subscribes to these events to keep the on-screen
 * button in step.
 */
using System;
using Inspector.Common;
using Inspector.Layout;
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    [WidgetDrawer(typeof(UIButton))]
    class Button : Widget
    {
        private string _text;
        
        private Sprite _sprite;
        
        public string Text
        {
            get => _text;
            set
            {
                if (SetPropertyUtility.SetProperty(ref _text, value))
                {
                    TextChangedEvent?.Invoke(_text);
                }
            }
        }
        
        public Sprite Sprite
        {
            get => _sprite;
            set
            {
                if (SetPropertyUtility.SetProperty(ref _sprite, value))
                {
                    SpriteChangedEvent?.Invoke(_sprite);
                }
            }
        }

        /// <summary>
        /// This is a plain delegate rather than an event, so assigning it replaces any earlier
        /// handler; the view reads it only at click time.
        /// </summary>
        public Action OnClick { get; set; }

        // Events

        public event Action<string> TextChangedEvent;
        public event Action<Sprite> SpriteChangedEvent;
        
        public Button()
        {
            Layout = new LayoutEntry();
        }
    }
}
