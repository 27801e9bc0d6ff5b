/*
 * Draws a sprite-textured frame with the center left empty, in one of two modes chosen by
 * BorderImageType. Sliced mode rescales the sprite border to the pixel-adjusted rect, builds four
 * key points through IBorderCalc and pairs them with four UV points, so each of the eight cells
 * maps to the matching sprite region. Tiled mode draws the corners once and repeats the sprite's
 * middle strips along each edge, clipping the last tile. Hit testing uses the nine-slice cells
 * whichever mode drew the mesh, and a sprite without borders yields no mesh and no hits.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace MeldeLor.UI{

    public class ImageBorder:IBorder{

        readonly IFrameBorder _frameBorder;
        readonly IFrameBorderSprite _frameBorderSprite;
        readonly IBorderCalc _borderCalc;
        /// <summary>
        /// All three dependencies are required; FrameBorder passes itself for the first two.
        /// </summary>
        public ImageBorder(IFrameBorder frameBorder,IFrameBorderSprite frameBorderSprite,IBorderCalc borderCalc){
            if(frameBorder == null)
                throw new ArgumentNullException("frameBorder");
            if(frameBorderSprite == null)
                throw new ArgumentNullException("frameBorderSprite");
            if(borderCalc == null)
                throw new ArgumentNullException("borderCalc");
            this._frameBorder = frameBorder;
            this._frameBorderSprite = frameBorderSprite;
            this._borderCalc = borderCalc;

        }

        /// <summary>
        /// Shared UV buffer indexed like the position key points: 0 outer min, 1 inner min, 2 inner
        /// max, 3 outer max. Because it is static, every sliced build on any instance overwrites
        /// it.
        /// </summary>
        static readonly Vector2 [] QuadUv = new Vector2[4];  

        public void Generate(VertexHelper vh){
            // Any enum value other than Sliced or Tiled throws rather than leaving the mesh stale.
            switch(this._frameBorder.BorderImageType){
                case  FrameBorder.BorderImageTypeEnum.Sliced:
                    GenerateSlicedSprite(vh);
                    break;
                case FrameBorder.BorderImageTypeEnum.Tiled:
                    GenerateTiledSprite(vh);
                    break;
                default:
                    throw new System.NotImplementedException();                    
            }

        }

        public bool IsRaycast(Vector2 local){
            // A sprite with no border has no ring to hit, so every point misses.
            if(!this._frameBorderSprite.SpriteHasBorder)
                return false;
            // Sprite padding becomes the outer inset and is divided by pixelsPerUnit, like the
            // border.
            var padding = this._frameBorderSprite.SpritePadding;
            var spriteBorder = this._frameBorderSprite.SpriteBorder;
            var thisRect = this._frameBorder.PixelAdjustedRect;
            var adjustedBorders = this._borderCalc.GetAdjustedBorders(spriteBorder / this._frameBorder.pixelsPerUnit, this._frameBorder.PixelRect, thisRect);           
            padding = padding / this._frameBorder.pixelsPerUnit;
            return this._borderCalc.RaycastNineSliced(local,thisRect,padding,adjustedBorders);
        }


        void GenerateSlicedSprite(VertexHelper vh){

            // The mesh is cleared before the border check, so a sprite without borders leaves an
            // empty mesh.
            vh.Clear(); 
            if (!this._frameBorderSprite.SpriteHasBorder)
                return;
            var spriteOuterUv = this._frameBorderSprite.SpriteOuterUv;
            var spriteInnerUv = this._frameBorderSprite.SpriteInnerUv;
            var padding = this._frameBorderSprite.SpritePadding;
            var spriteBorder = this._frameBorderSprite.SpriteBorder;
            var thisRect = this._frameBorder.PixelAdjustedRect;
            var adjustedBorders = this._borderCalc.GetAdjustedBorders(spriteBorder / this._frameBorder.pixelsPerUnit, this._frameBorder.PixelRect, thisRect);           
            padding = padding / this._frameBorder.pixelsPerUnit;
            var posArr = this._borderCalc.NineSlicedKeyPoint(thisRect,padding,adjustedBorders);
                       
            // The outer and inner UV vectors hold min in x,y and max in z,w. These four points
            // therefore run from the sprite's outer corner to its inner corners and back out to
            // the opposite outer corner.
            QuadUv[0] = new Vector2(spriteOuterUv.x, spriteOuterUv.y);
            QuadUv[1] = new Vector2(spriteInnerUv.x, spriteInnerUv.y);
            QuadUv[2] = new Vector2(spriteInnerUv.z, spriteInnerUv.w);
            QuadUv[3] = new Vector2(spriteOuterUv.z, spriteOuterUv.w);

            for (int i = 0; i < 3; ++i)
            {
                var x = i + 1;
                for (int j = 0; j < 3; ++j)
                {
                    //중앙부분은 생략
                    if (i == 1 && j == 1)
                        continue;

                    var y = j + 1;
                    // Cell (i, j) uses position points i..i+1 by j..j+1 and the same indices into
                    // QuadUv. For example, cell (0,0) maps outer min to inner min, the sprite's
                    // bottom-left corner.
                    AddQuad(vh,new Vector2(posArr[i].x,posArr[j].y),new Vector2(posArr[x].x,posArr[y].y),this._frameBorder.color,new Vector2(QuadUv[i].x,QuadUv[j].y),new Vector2(QuadUv[x].x,QuadUv[y].y));
                }
            }
        }

        void GenerateTiledSprite(VertexHelper vh){
            vh.Clear();
            
            if(!this._frameBorderSprite.SpriteHasBorder)
                return ;
            var spriteOuterUv = this._frameBorderSprite.SpriteOuterUv;     
            var spriteInnerUv = this._frameBorderSprite.SpriteInnerUv;   
            var spriteBorder = this._frameBorderSprite.SpriteBorder;    
            var spriteSize = this._frameBorderSprite.SpriteRect.size;
            var size = this._frameBorder.PixelAdjustedRect;

              
            // Tile size is the sprite's center region in units. Example: a 64-pixel-wide sprite
            // with 16-pixel left and right borders at pixelsPerUnit 1 gives a tileWidth of 32.
            float tileWidth = (spriteSize.x - spriteBorder.x - spriteBorder.z) / this._frameBorder.pixelsPerUnit;
            float tileHeight = (spriteSize.y - spriteBorder.y - spriteBorder.w) / this._frameBorder.pixelsPerUnit;
            // Borders are rescaled after the tile size is taken, so tiles keep the sprite's own
            // center size while the corners follow the rect.
            spriteBorder = this._borderCalc.GetAdjustedBorders(spriteBorder / this._frameBorder.pixelsPerUnit, this._frameBorder.PixelRect, size);

            var innerTopLeft = new Vector2(spriteInnerUv.x, spriteInnerUv.y);
            var innerBottomRight = new Vector2(spriteInnerUv.z, spriteInnerUv.w);
       
            // Limits are relative to the rect's origin, and size.position is added to each quad.
            // The middle span on x runs from minLimitX to maxLimitX.
            var minLimitX = spriteBorder.x ;
            var maxLimitX = size.width - spriteBorder.z ;
            var minLimitY = spriteBorder.y ;
            var maxLimitY = size.height- spriteBorder.w ;
        

            var lastInnerBottomRight = innerBottomRight;
       

            // A sprite with no center region would give a zero or negative tile size; a single
            // tile spanning the whole middle is used instead.
            if (tileWidth <= 0) tileWidth = maxLimitX - minLimitX;
            if (tileHeight <= 0) tileHeight = maxLimitY - minLimitY;
            // Ceiling counts a partial last tile: a middle span of 100 with a tile of 32 gives
            // 3.125, so 4 tiles.
            long tileX = (long)Math.Ceiling((double)((maxLimitX - minLimitX) / tileWidth));
            long tileY = (long)Math.Ceiling((double)((maxLimitY - minLimitY) / tileHeight));


            // There is one quad per tile on each of two opposite edges plus four corners, so 2 ×
            // (tileX + tileY + 2) quads of four vertices each.
            double nRectCount = (tileY + tileX + 2) * 2 * 4 ; //넉넉잡아  2개씩
            // Over 65000 vertices, the tile counts are recomputed from a 16250-quad budget so that
            // tileX + tileY comes to at most (16250 − 4) / 2 = 8123. Tile sizes are then stretched
            // so the reduced counts fill the span exactly.
            if (nRectCount > 65000)
            {
                double nCheckPointCount = 65000 / 4;
                double fDivRate = tileX/(double)tileY;
                double  fXD = (nCheckPointCount - 4) / (2 * (1 + fDivRate));
                double fYD = fXD * fDivRate;

                tileX = (long)Math.Floor(fXD);
                tileY = (long)Math.Floor(fYD);
                tileWidth = (maxLimitX - minLimitX) / tileX;
                tileHeight = (maxLimitY - minLimitY) / tileY;

            }








            lastInnerBottomRight = innerBottomRight;
            // Left and right edges get one quad per vertical tile, mapped to the sprite's left and
            // right border columns in UV.
            for (long j = 0; j < tileY; ++j)
            {
                var y1 = minLimitY + j * tileHeight;
                var y2 = minLimitY + (j + 1) * tileHeight;                     
                // Only the last tile can overrun. It is cut at maxLimitY and its top UV is pulled
                // in proportionally: y1 = 96, y2 = 128 and maxLimitY = 100 keep 4/32 = 0.125 of
                // the inner UV height.
                if (y2 > maxLimitY)
                {                       
                    lastInnerBottomRight.y = innerTopLeft.y  + (innerBottomRight.y - innerTopLeft.y) * (maxLimitY - y1) / (y2 - y1);
                    y2 = maxLimitY;
                }
                AddQuad(vh,  new Vector2(0f, y1) +  size.position, new Vector2(minLimitX, y2 ) +  size.position, this._frameBorder.color, new Vector2(spriteOuterUv.x, innerTopLeft.y) , new Vector2(innerTopLeft.x, lastInnerBottomRight.y));
                AddQuad(vh, new Vector2(maxLimitX, y1) +  size.position, new Vector2(size.width ,y2 )  +  size.position, this._frameBorder.color, new Vector2(innerBottomRight.x, innerTopLeft.y), new Vector2(spriteOuterUv.z, lastInnerBottomRight.y));
            }

            // Reset so the clipped UV from the vertical pass does not carry into the horizontal
            // pass.
            lastInnerBottomRight = innerBottomRight;
            // Bottom and top edges are tiled the same way along x.
            for (long j = 0; j < tileX; ++j)
            {
                var x1 = minLimitX + j * tileWidth;
                var x2 = minLimitX + (j + 1) * tileWidth;              
                if (x2 > maxLimitX)
                {
                    lastInnerBottomRight.x = innerTopLeft.x + (innerBottomRight.x - innerTopLeft.x) * (maxLimitX -  x1) / (x2 - x1);
                    x2 = maxLimitX;
                }
                AddQuad(vh, new Vector2(x1, 0f)   +  size.position, new Vector2(x2, minLimitY) +  size.position, this._frameBorder.color, new Vector2(innerTopLeft.x ,spriteOuterUv.y), new Vector2(lastInnerBottomRight.x, innerTopLeft.y));
                AddQuad(vh, new Vector2(x1, maxLimitY)  +  size.position, new Vector2(x2, size.height )  +  size.position, this._frameBorder.color, new Vector2(innerTopLeft.x, innerBottomRight.y), new Vector2(lastInnerBottomRight.x, spriteOuterUv.w));
            }      

            // The four corners are drawn once at the adjusted border size, each mapped to the
            // sprite's full corner region between outer and inner UV.
            AddQuad(vh, new Vector2(0f, 0f)   +  size.position, new Vector2(minLimitX, minLimitY)  +  size.position, this._frameBorder.color,  new Vector2(spriteOuterUv.x, spriteOuterUv.y), new Vector2(innerTopLeft.x, innerTopLeft.y));
            AddQuad(vh, new Vector2(maxLimitX, 0f)  +  size.position, new Vector2(size.width , minLimitY)  +  size.position,this._frameBorder.color, new Vector2(innerBottomRight.x, spriteOuterUv.y), new Vector2(spriteOuterUv.z, innerTopLeft.y));
            AddQuad(vh, new Vector2(0f, maxLimitY)  +  size.position, new Vector2(minLimitX , size.height )  +  size.position, this._frameBorder.color,  new Vector2(spriteOuterUv.x, innerBottomRight.y), new Vector2(innerTopLeft.x, spriteOuterUv.w));
            AddQuad(vh, new Vector2(maxLimitX, maxLimitY)  +  size.position, new Vector2(size.width , size.height )  +  size.position, this._frameBorder.color,  new Vector2(innerBottomRight.x, innerBottomRight.y), new Vector2(spriteOuterUv.z, spriteOuterUv.w));


        }



        /// <summary>
        /// Uses the same vertex and triangle order as ColorBorder's quad and gives each vertex the
        /// UV of its matching corner, so the UV rect is stretched over the position rect.
        /// </summary>
        static void AddQuad(VertexHelper vertexHelper, Vector2 posMin, Vector2 posMax, Color32 color, Vector2 uvMin, Vector2 uvMax)
        {
            var startIndex = vertexHelper.currentVertCount;
            vertexHelper.AddVert(new Vector3(posMin.x, posMin.y, 0), color, new Vector2(uvMin.x, uvMin.y));
            vertexHelper.AddVert(new Vector3(posMin.x, posMax.y, 0), color, new Vector2(uvMin.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMax.y, 0), color, new Vector2(uvMax.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMin.y, 0), color, new Vector2(uvMax.x, uvMin.y));
            vertexHelper.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            vertexHelper.AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }






    }



}
