/*
 * Skins a scroll view hierarchy. The Background asset goes onto the root Image, then one
 * ImageLocalSkinSuite pushes the same asset onto the Viewport and, if it carries an Image, onto
 * Viewport/Content. Finally each child scrollbar found by name gets its own
 * ScrollbarLocalSkinSuite.
 */
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class ScrollviewLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "ScrollView_@1x";

        public ScrollviewSkinDefine ScrollviewSkinDefine { get; set; } = new ScrollviewSkinDefine();

        public void Apply(GameObject target)
        {
            SkinSuiteUtility.Load(DefaultIdentifier, ScrollviewSkinDefine.Background,
                sprite =>
                {
                    var image = target.GetComponent<Image>();
                    image.sprite = sprite;
                    var extend = image.GetComponent<ImageExtend>();
                    if (extend != null)
                    {
                        extend.SourceImage = sprite;
                    }
                });

            // The image suite holds this same definition object, so setting AssetName before each
            // Apply picks the asset that call uses.
            var definition = new ImageSkinDefine();
            var imageSkin = new ImageLocalSkinSuite()
            {
                DefaultIdentifier = DefaultIdentifier,
                ImageSkinDefine = definition
            };

            definition.AssetName = ScrollviewSkinDefine.Background;
            // A child named Viewport must exist; otherwise Find returns null and the .gameObject
            // access throws.
            imageSkin.Apply(target.transform.Find("Viewport").gameObject);
            
            if (target.transform.Find("Viewport/Content").GetComponent<Image>() != null)
            {
                definition.AssetName = ScrollviewSkinDefine.Background;
                imageSkin.Apply(target.transform.Find("Viewport/Content").gameObject);
            }
            
            // Scrollbars are optional and use ScrollbarLocalSkinSuite's own default identifier,
            // not this suite's DefaultIdentifier.
            var horizontalSkin = new ScrollbarLocalSkinSuite();
            var horizontal = target.transform.Find("Scrollbar Horizontal");
            if (horizontal != null)
                horizontalSkin.Apply(horizontal.gameObject);
            var verticalSkin = new ScrollbarLocalSkinSuite();
            var vertical = target.transform.Find("Scrollbar Vertical");
            if (vertical != null)
                verticalSkin.Apply(vertical.gameObject);
        }
    }
}
