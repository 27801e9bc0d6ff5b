/*
 * A UI Image that draws only a border ring instead of a filled sprite. OnPopulateMesh and
 * IsRaycastLocationValid both branch on whether a sprite is active. Without one, ColorBorder draws
 * and hit-tests a colored frame sized by the serialized border size. With one, ImageBorder uses
 * the sprite's own borders in sliced or tiled form. Sprite metrics are exposed through
 * IFrameBorder and IFrameBorderSprite, so those helpers work only through the interfaces.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;
namespace MeldeLor.UI{
    public class FrameBorder:UnityEngine.UI.Image,IFrameBorder,IFrameBorderSprite{

        /// <summary>
        /// Border used when no sprite is set; it defaults to 10 on every side.
        /// </summary>
        [SerializeField]
        Vector4 _borderSize = Vector4.one * 10f;
        /// <summary>
        /// Chooses sliced or tiled drawing in ImageBorder; ColorBorder does not read it.
        /// </summary>
        [SerializeField]
        BorderImageTypeEnum _borderImageType = BorderImageTypeEnum.Sliced;
        float IFrameBorder.pixelsPerUnit{
            get{return pixelsPerUnit;}
        }
        #region interface
        /// <summary>
        /// Without a sprite this returns the raw serialized size. With one, it returns the sprite
        /// border in units, scaled to the pixel-adjusted rect by BorderCalc.
        /// </summary>
        public Vector4 BorderSize{
            get{
                if (ActiveSprite == null)
                {
                    return _borderSize;
                }          
                var spriteBorder = SpriteBorder;        
                var v = PixelAdjustedRect;
                var borders = BorderCalc.GetAdjustedBorders(spriteBorder/ pixelsPerUnit, PixelRect, v);     
                return borders;
            }
            // Negative sides are clamped to zero, and the mesh is marked dirty only when the
            // stored value actually changes.
            set{               
                Vector4 borderSize = value;
                if(borderSize.x < 0) borderSize.x = 0;
                if(borderSize.y < 0) borderSize.y = 0;         
                if(borderSize.z < 0) borderSize.z = 0;
                if(borderSize.w < 0) borderSize.w = 0;                          
                if(SetPropertyUtility.SetStruct(ref _borderSize,borderSize))
                    SetVerticesDirty();
            }
        }
        public BorderImageTypeEnum BorderImageType { get{return _borderImageType;} set{if(SetPropertyUtility.SetStruct(ref _borderImageType,value)) SetVerticesDirty();}}
        public Rect PixelAdjustedRect { get => GetPixelAdjustedRect(); }
        public Rect PixelRect { get => rectTransform.rect; }
        public bool SpriteHasBorder { get => hasBorder;}
        public Vector4 SpriteBorder { get => ActiveSprite == null ? Vector4.zero : ActiveSprite.border;}
        public Rect SpriteRect { get => ActiveSprite == null ? Rect.MinMaxRect(0,0,0,0) : ActiveSprite.rect;}
        public Vector4 SpriteInnerUv { get => ActiveSprite == null ? Vector4.zero : DataUtility.GetInnerUV(ActiveSprite);}
        public Vector2 SpriteMinSize { get => ActiveSprite == null ? Vector2.zero : DataUtility.GetMinSize(ActiveSprite);}
        public Vector4 SpriteOuterUv { get => ActiveSprite == null ? Vector4.zero : DataUtility.GetOuterUV(ActiveSprite);}
        public Vector4 SpritePadding { get => ActiveSprite == null ? Vector4.zero : DataUtility.GetPadding(ActiveSprite);}
        #endregion



        /// <summary>
        /// overrideSprite, when set, takes precedence over sprite.
        /// </summary>
        protected Sprite ActiveSprite { get=> overrideSprite != null ?overrideSprite : sprite;}
        /// <summary>
        /// Each access to these three properties builds a new helper, so no helper carries state
        /// between calls.
        /// </summary>
        protected IBorder ColorBoder { get => new ColorBorder(this,BorderCalc);}
        protected IBorder ImageBorder { get => new ImageBorder(this,this,BorderCalc);}
        protected IBorderCalc BorderCalc { get => new BorderCalc();}
        public enum BorderImageTypeEnum{
            Sliced,Tiled
        }
        public override bool IsRaycastLocationValid(Vector2 screenPoint,Camera eventCamera){
            Vector2 local ;
            // Points that cannot be mapped onto the rect plane from this camera are rejected
            // before any border test.
            if(!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform,screenPoint,eventCamera,out local))
                return false;
            if (ActiveSprite == null)
                return ColorBoder.IsRaycast(local);
            else
                return  ImageBorder.IsRaycast(local);
        }

        protected override void OnPopulateMesh(VertexHelper toFill){
            if (ActiveSprite == null)
                ColorBoder.Generate(toFill);
            else
                ImageBorder.Generate(toFill);
        }

    }
}
