/*
 * Builds the popover object tree in code: a root, a stretched PopoverTip, and under it a sliced
 * background, an inset container and an arrow. The container holds an icon, a text and an OK
 * button. The names come from PopoverNameDefine and match the paths that Popover and
 * PopoverLocalSkinSuite look up. The Popover component is added last, so its Awake finds the
 * complete hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class PopoverCreator : ControlCreator
    {
        public override GameObject Create()
        {
            // 176 by 46 is the same size Popover.SetStyle uses for the Default style.
            GameObject popoverGameObject = UICreator.CreateUIElementRoot(
                    PopoverNameDefine.Root,
                    new Vector2(176, 46));

            // The template fills the root through stretched anchors and zero offsets, so resizing
            // the root resizes everything below.
            GameObject template = UICreator.CreateUIObject(PopoverNameDefine.Template, popoverGameObject);
            RectTransform templateRectTransform = template.GetComponent<RectTransform>();
            templateRectTransform.anchorMax = Vector2.one;
            templateRectTransform.anchorMin = Vector2.zero;
            templateRectTransform.offsetMax = new Vector2(0, 0);
            templateRectTransform.offsetMin = new Vector2(0, 0);
            // One creator instance makes the background, icon and arrow images.
            ImageCreator imageCreator = new ImageCreator();

            GameObject background = imageCreator.Create();
            background.name = PopoverNameDefine.Background;
            background.transform.SetParent(template.transform);
            RectTransform backgroundRectTransform = background.GetComponent<RectTransform>();
            backgroundRectTransform.anchorMax = Vector2.one;
            backgroundRectTransform.anchorMin = Vector2.zero;
            backgroundRectTransform.offsetMax = new Vector2(0, 0);
            backgroundRectTransform.offsetMin = new Vector2(0, 0);
            // Sliced drawing lets the sprite border stay fixed while the bubble stretches between
            // the two style sizes.
            background.GetComponent<Image>().type = Image.Type.Sliced;


            GameObject container = UICreator.CreateUIObject(PopoverNameDefine.Container, template);
            RectTransform containerRectTransform = container.GetComponent<RectTransform>();
            containerRectTransform.anchorMax = Vector2.one;
            containerRectTransform.anchorMin = Vector2.zero;
            containerRectTransform.offsetMax = new Vector2(-8, -8);
            // Offsets of 8 inset the container on each side: in a 176 by 46 root it is 160 by 30.
            containerRectTransform.offsetMin = new Vector2(8, 8);

            GameObject icon = imageCreator.Create();
            icon.name = PopoverNameDefine.Icon;
            icon.transform.SetParent(container.transform);
            RectTransform spriteRectTransform = icon.GetComponent<RectTransform>();
            spriteRectTransform.pivot = new Vector2(0, 1);
            spriteRectTransform.anchorMin = new Vector2(0, 1);
            spriteRectTransform.anchorMax = new Vector2(0, 1);
            spriteRectTransform.sizeDelta = new Vector2(16, 16);
            spriteRectTransform.anchoredPosition = Vector2.zero;
            // Hidden by default; a non-default style turns the icon and the OK button on.
            icon.gameObject.SetActive(false);

            UguiTextCreator textCreator = new UguiTextCreator();
            GameObject context = textCreator.Create();
            context.name = PopoverNameDefine.Context;
            context.transform.SetParent(container.transform);
            Text text = context.GetComponent<Text>();
            text.text = PopoverNameDefine.ContextString;
            text.color = new Color(0.259f, 0.259f, 0.259f);
            text.alignment = TextAnchor.MiddleCenter;
            text.font = Font.CreateDynamicFontFromOSFont("Arial", 12);
            text.rectTransform.anchorMax = Vector2.one;
            text.rectTransform.anchorMin = Vector2.zero;
            text.rectTransform.offsetMax = Vector2.zero;
            text.rectTransform.offsetMin = Vector2.zero;
            

            UguiButtonCreator uguiButtonCreator = new UguiButtonCreator();
            GameObject okButton = uguiButtonCreator.Create();
            okButton.name = PopoverNameDefine.OkButton;
            okButton.transform.SetParent(container.transform);
            RectTransform okButtonRectTransform = okButton.GetComponent<RectTransform>();
            okButtonRectTransform.pivot = new Vector2(1, 0);
            okButtonRectTransform.anchorMin = new Vector2(1, 0);
            okButtonRectTransform.anchorMax = new Vector2(1, 0);
            okButtonRectTransform.sizeDelta = new Vector2(44, 24);
            okButtonRectTransform.anchoredPosition = Vector2.zero;
            Image okImage = okButton.GetComponent<Image>();
            okImage.color = new Color(0.251f, 0.659f, 1);
            Text okText = okButton.GetComponentInChildren<Text>();
            okText.color = Color.white;
            okText.alignment = TextAnchor.MiddleCenter;
            okText.font = Font.CreateDynamicFontFromOSFont("Arial", 12);
            okText.text = "确定";
            // Also starts hidden, to match the Default style.
            okButton.gameObject.SetActive(false);

            GameObject arrow = imageCreator.Create();
            arrow.name = PopoverNameDefine.Arrow;
            // The arrow is a child of the template, outside the container, so the container's
            // 8-unit inset does not move it.
            arrow.transform.SetParent(template.transform);
            RectTransform arrowRectTransform = arrow.GetComponent<RectTransform>();
            arrowRectTransform.pivot = new Vector2(0.5f, 0.5f);
            arrowRectTransform.anchorMin = new Vector2(0.5f, 0);
            arrowRectTransform.anchorMax = new Vector2(0.5f, 0);
            arrowRectTransform.sizeDelta = new Vector2(13, 7);
            // −2.5 equals what SetArrowPosition computes for Bottom when there is no background
            // sprite: −7 × 0.5 + 1.
            arrowRectTransform.anchoredPosition = new Vector2(0, -2.5f);

            // Added last, so Awake runs against the finished hierarchy.
            popoverGameObject.AddComponent<Popover>();
            return popoverGameObject;
        }
    }
}
