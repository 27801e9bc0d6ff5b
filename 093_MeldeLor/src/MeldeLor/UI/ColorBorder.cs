/*
 * Draws a plain colored frame when no sprite is present. Generate and IsRaycast both read
 * BorderSize, pixelsPerUnit and the two rects from IFrameBorder, rescale the border through
 * IBorderCalc and derive the same four key points, so the drawn ring and the clickable ring match.
 * Generate emits eight solid quads around an empty center, and IsRaycast hits only inside those
 * quads. Padding stays zero, so the outer edge is the pixel-adjusted rect itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace MeldeLor.UI{

    public class ColorBorder:IBorder{

        readonly IFrameBorder _frameBorder;
        readonly IBorderCalc _borderCalc;
        /// <summary>
        /// Both dependencies are required; a null throws at construction, so later calls need no
        /// checks.
        /// </summary>
        public ColorBorder(IFrameBorder frameBorder,IBorderCalc borderCalc){
            if(frameBorder == null)
                throw new ArgumentNullException("frameBorder");
            if(borderCalc == null)
                throw new ArgumentNullException("borderCalc");
            this._frameBorder = frameBorder;
            this._borderCalc = borderCalc;
        }
        
        public void Generate(VertexHelper vh){
            #region padding
            Vector4 padding = Vector4.zero;
            #endregion
            var spriteBorder = this._frameBorder.BorderSize;
            var thisRect = this._frameBorder.PixelAdjustedRect;
            // The border is converted to units by pixelsPerUnit, then scaled from PixelRect to the
            // pixel-adjusted rect.
            Vector4 adjustedBorders = this._borderCalc.GetAdjustedBorders(spriteBorder / this._frameBorder.pixelsPerUnit, this._frameBorder.PixelRect, thisRect);           
            padding = padding / this._frameBorder.pixelsPerUnit;
            var posArr = this._borderCalc.NineSlicedKeyPoint(thisRect,padding,adjustedBorders);


            #region generate
            // Clears earlier geometry so that regenerating replaces the mesh rather than appending
            // to it.
            vh.Clear();
            for (int i = 0; i < 3; ++i)
            {
                var x = i + 1;
                for (int j = 0; j < 3; ++j)
                {
                    //중앙부분은 생략
                    if (i == 1 && j == 1)
                        continue;

                    var y = j + 1;
                    // Each of the eight outer cells becomes one quad in the frame color.
                    AddQuad(vh,new Vector2(posArr[i].x,posArr[j].y),new Vector2(posArr[x].x,posArr[y].y),this._frameBorder.color);
                }
            }
            #endregion

        }
        public bool IsRaycast(Vector2 local){
            #region padding
            Vector4 padding = Vector4.zero;
            #endregion
            var spriteBorder = this._frameBorder.BorderSize;
            var thisRect = this._frameBorder.PixelAdjustedRect;
            Vector4 adjustedBorders = this._borderCalc.GetAdjustedBorders(spriteBorder/ this._frameBorder.pixelsPerUnit, this._frameBorder.PixelRect, thisRect);           
            padding = padding / this._frameBorder.pixelsPerUnit;
            // raycastCenter is left at false, so points in the hollow middle return false.
            return this._borderCalc.RaycastNineSliced(local,thisRect,padding,adjustedBorders);
        }

        /// <summary>
        /// Vertices go min, top-left, max, bottom-right, and triangles 0-1-2 and 2-3-0 cover the
        /// rectangle. startIndex offsets the indices past vertices already in the helper. UVs are
        /// zero because no texture is sampled.
        /// </summary>
        static void AddQuad(VertexHelper vertexHelper, Vector2 posMin, Vector2 posMax, Color32 color)
        {
            var startIndex = vertexHelper.currentVertCount;
            vertexHelper.AddVert(new Vector3(posMin.x, posMin.y, 0), color, new Vector2(0f, 0f));
            vertexHelper.AddVert(new Vector3(posMin.x, posMax.y, 0), color, new Vector2(0f, 0f));
            vertexHelper.AddVert(new Vector3(posMax.x, posMax.y, 0), color, new Vector2(0f, 0f));
            vertexHelper.AddVert(new Vector3(posMax.x, posMin.y, 0), color, new Vector2(0f, 0f));
            vertexHelper.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            vertexHelper.AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }



    }



}
