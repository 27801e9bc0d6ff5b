/*
 * Holds a pair of sprites and raises OnSpriteChanged with the key One or Two whenever either is
 * set through its property.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    [Serializable]
    public class TwoSprite
    {
        /// <summary>
        /// These keys go out with each change event, so listeners can tell which sprite changed.
        /// </summary>
        public const string One = "One";
        public const string Two = "Two";

        /// <summary>
        /// Unity's serializer writes these fields directly, so sprites loaded or set in the
        /// inspector raise no event; only the property setters do.
        /// </summary>
        [SerializeField]
        private Sprite _spriteOne;
        [SerializeField]
        private Sprite _spriteTwo;

        public SpriteChanged OnSpriteChanged { get; private set; }

        public TwoSprite()
        {
            // Created in the constructor so the setters always have an event to raise.
            this.OnSpriteChanged = new SpriteChanged();
        }

        public Sprite SpriteOne
        {
            get { return _spriteOne; }
            set
            {
                _spriteOne = value;
                OnSpriteChanged?.Invoke(One,_spriteOne);
            }
        }

        [SerializeField]
        public Sprite SpriteTwo
        {
            get { return _spriteTwo; }
            set
            {
                _spriteTwo = value;
                OnSpriteChanged?.Invoke(Two,_spriteTwo);
            }
        }
    }
}
