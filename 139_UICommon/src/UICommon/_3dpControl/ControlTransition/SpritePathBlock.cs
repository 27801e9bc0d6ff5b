/*
 * Holds five sprite paths, one per interaction state including Select, and reports every
 * assignment through OnSpritePathChanged with the new path and its TranstionStaus. Each setter
 * stores first and notifies second, so a listener reading the property back sees the new value.
 */
using System;
using MeldeLor.UI;
using UnityEngine;

namespace UICommon._3dpControl.ControlTransition
{
    /// <summary>
    ///     皮肤
    /// </summary>
    [Serializable]
    public class SpritePathBlock
    {
        /// <summary>
        /// Every path defaults to string.Empty rather than null.
        /// </summary>
        private string _normalSpritePath = string.Empty;
        private string _selectedSpritePath = string.Empty;
        private string _hightLightSpritePath = string.Empty;
        private string _pressSpritePath = string.Empty;
        private string _disableSpritePath = string.Empty;

        public string NormalSpritePath
        {
            get { return _normalSpritePath; }
            set
            {
                _normalSpritePath = value;
                // The event fires on every set, even when the value is unchanged. The ?. guard
                // skips it if the public event field was set to null.
                OnSpritePathChanged?.Invoke(value, MeldeLor.UI.TranstionStaus.Normal);
            }
        }

        public string SelectedSpritePath
        {
            get { return _selectedSpritePath; }
            set
            {
                _selectedSpritePath = value;
                // Select has its own path here, reported with TranstionStaus.Select.
                OnSpritePathChanged?.Invoke(value, MeldeLor.UI.TranstionStaus.Select);
            }
        }

        public string HightLightSpritePath
        {
            get { return _hightLightSpritePath; }
            set
            {
                _hightLightSpritePath = value;
                OnSpritePathChanged?.Invoke(value, MeldeLor.UI.TranstionStaus.HightLight);
            }
        }

        public string PressSpritePath
        {
            get { return _pressSpritePath; }
            set
            {
                _pressSpritePath = value;
                OnSpritePathChanged?.Invoke(value, MeldeLor.UI.TranstionStaus.Press);
            }
        }

        public string DisableSpritePath
        {
            get { return _disableSpritePath; }
            set
            {
                _disableSpritePath = value;
                OnSpritePathChanged?.Invoke(value, MeldeLor.UI.TranstionStaus.Disable);
            }
        }


        //accompanyColors顺序为normal highlight press disable
        public SpritePathChangeEvent OnSpritePathChanged = new SpritePathChangeEvent(); // 1 Select 2 HightLight 3 Press 4 Disable
    }
}
