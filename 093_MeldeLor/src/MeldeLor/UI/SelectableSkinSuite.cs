/*
 * Applies state sprites to a Selectable. Apply checks the target and its Selectable component and
 * switches the transition to sprite swapping. It then loads each non-empty highlight, pressed and
 * disabled asset under DefaultIdentifier into a copy of the sprite state, and writes that copy
 * back. SelectableBlock is a separate holder for four state asset names.
 */
using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class SelectableLocalSkinSuite : ISkinSuite
    {
        public string Highlight { get; set; } = string.Empty;
        public string Pressed { get; set; } = string.Empty;
        public string Disable { get; set; } = string.Empty;

        public string DefaultIdentifier { get; set; } = string.Empty;
        public void Apply(GameObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            var selectable = target.GetComponent<Selectable>();
            if (selectable == null)
            {
                throw new NotSupportedException("对象需要带有Selectable组件");
            }

            // Other transition modes ignore sprites, so without SpriteSwap the spriteState set
            // below would have no visible effect.
            selectable.transition = Selectable.Transition.SpriteSwap;
            var spriteState = target.GetComponent<Selectable>().spriteState;

            // A null or empty name skips loading and leaves that state's current sprite as it was.
            if (!string.IsNullOrEmpty(Highlight))
            {
                SkinSuiteUtility.Load(DefaultIdentifier, Highlight, sp => { spriteState.highlightedSprite = sp; });
            }

            if (!string.IsNullOrEmpty(Pressed))
            {
                SkinSuiteUtility.Load(DefaultIdentifier, Pressed, sp => { spriteState.pressedSprite = sp; });
            }

            if (!string.IsNullOrEmpty(Disable))
            {
                SkinSuiteUtility.Load(DefaultIdentifier, Disable, sp => { spriteState.disabledSprite = sp; });
            }
            
            // SpriteState is a struct, so the edits above live in a local copy until this
            // assignment.
            target.GetComponent<Selectable>().spriteState = spriteState;
        }
    }

    public class SelectableBlock
    {
        public string Normal = string.Empty;
        public string Highlighted = string.Empty;
        public string Pressed = string.Empty;
        public string Disable = string.Empty;

        public SelectableBlock()
        {
        }

        public SelectableBlock(string normal, string highlighted, string pressed, string disable)
        {
            Normal = normal;
            Highlighted = highlighted;
            Pressed = pressed;
            Disable = disable;
        }
    }
}
