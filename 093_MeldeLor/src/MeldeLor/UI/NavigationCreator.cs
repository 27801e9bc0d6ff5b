/*
 * Builds a gray "Navigation" strip sized TabControlDefine.OptionSize that holds a "<" PreviousBtn
 * and a ">" NextBtn from UguiButtonCreator, and attaches it under the given parent.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    internal class NavigationCreator
    {
        public GameObject Create([NotNull] GameObject parent)
        {
            // NotNull is only an annotation, so a null parent is rejected here at run time before
            // anything is created.
            if (parent == null)
            {
                throw new System.ArgumentNullException("parent");
            }

            var navigationGo = UICreator.CreateUIElementRoot("Navigation", TabControlDefine.OptionSize);

            var navigationLayoutElement = navigationGo.AddComponent<LayoutElement>();
            // Layout groups on the parent skip this element, so its own rect decides where it
            // sits.
            navigationLayoutElement.ignoreLayout = true;

            var navigationImage = navigationGo.AddComponent<Image>();
            navigationImage.color = Color.gray;

            var uGUIButtonCreator = new UguiButtonCreator();

            GameObject previousBtn = uGUIButtonCreator.Create();
            previousBtn.name = "PreviousBtn";
            Text prevText = previousBtn.GetComponentInChildren<Text>();
            prevText.text = "<";

            GameObject nextBtn = uGUIButtonCreator.Create();
            nextBtn.name = "NextBtn";
            Text nextText = nextBtn.GetComponentInChildren<Text>();
            nextText.text = ">";

            previousBtn.transform.SetParent(navigationGo.transform);
            // Both buttons are parented to the strip before the strip joins the parent, so the
            // whole group moves under it as one.
            nextBtn.transform.SetParent(navigationGo.transform);

            // Put the navigation under the parent
            navigationGo.transform.SetParent(parent.transform);

            return navigationGo;
        }

    }
}
