/*
 * Builds a plain UGUI button. Create() makes a root named "Button" at UIConfig's thick size.
 * Create(GameObject) turns any root into a Button with a sliced, default-coloured background
 * image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class SimpleButtonCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var target = UICreator.CreateUIElementRoot("Button", UIConfig.ThickElementSize);

            Create(target);
            return target;
        }

        public override GameObject Create(GameObject buttonRoot)
        {
            var button = buttonRoot.AddComponent<Button>();
            Utility.SetDefaultColorTransitionValues(button);
            // Navigation is a struct, so it is copied, set to None and written back to turn off
            // keyboard and gamepad navigation.
            var navigation = button.navigation;
            navigation.mode = Navigation.Mode.None;
            button.navigation = navigation;
            var imageCreator = new UguiImageCreator();
            imageCreator.Create(buttonRoot);
            // Reads back the Image now on the root and makes it the button's target graphic.
            var background = buttonRoot.GetComponent<Image>();
            background.type = Image.Type.Sliced;
            background.color = UIConfig.DefaultSelectableColor;
            button.image = background;
            return buttonRoot;
        }
    }
}
