/*
 * Computes nine-slice geometry for border graphics. GetAdjustedBorders rescales a border Vector4
 * (x left, y bottom, z right, w top) to a resized rect. NineSlicedKeyPoint turns a rect, padding
 * and border into four corner points, and RaycastNineSliced tests a point against the cells those
 * points bound. ColorBorder and sliced ImageBorder feed the same inputs to drawing and hit
 * testing, so the two agree.
 */
using UnityEngine;
namespace MeldeLor.UI{

    public class BorderCalc:IBorderCalc
    {
        
        /// <summary>
        /// Pass i = 0 handles the horizontal pair (x, z) and i = 1 the vertical pair (y, w). Each
        /// pair is first scaled by adjusted/original size. If the pair still exceeds the adjusted
        /// size, it shrinks to fill it exactly: a width of 100 with borders 60 + 60 gives factor
        /// 100/120, so 50 + 50. border is a struct copy, so the caller's value is unchanged.
        /// </summary>
        public Vector4 GetAdjustedBorders(Vector4 border, Rect originalRect, Rect adjustedRect){
            for (int i = 0; i <= 1; i++)
            {          
                float adjustedRectSize;
                // A zero original size skips the proportional scale and so avoids dividing by
                // zero.
                if(originalRect.size[i] != 0)
                {
                    adjustedRectSize = adjustedRect.size[i] / originalRect.size[i];
                    border[i] *= adjustedRectSize;
                    border[i + 2] *= adjustedRectSize;
                }
                var combinedBorders = border[i] + border[i + 2];
                if (adjustedRect.size[i] < combinedBorders && combinedBorders != 0)
                {
                    adjustedRectSize = adjustedRect.size[i] / combinedBorders;
                    border[i] *= adjustedRectSize;
                    border[i + 2] *= adjustedRectSize;
                }
            }
            return border;
        }

        /// <summary>
        /// Shared static buffer that every call overwrites and returns, so a caller must finish
        /// reading it before the next call on any instance.
        /// </summary>
        static readonly Vector2[] QuadVert = new Vector2[4];
        /// <summary>
        /// Points 0 and 3 are the outer corners inset by padding, and 1 and 2 are the inner corners
        /// inset by border, all shifted by rect.x/y. Example: rect (-50,-25,100,50) with zero
        /// padding and a border of 10 on each side gives (-50,-25), (-40,-15), (40,15), (50,25).
        /// </summary>
        public Vector2 [] NineSlicedKeyPoint(Rect rect,Vector4 padding,Vector4 border){

            QuadVert[0] = new Vector2(padding.x, padding.y);
            QuadVert[3] = new Vector2(rect.width - padding.z, rect.height - padding.w);     
            QuadVert[1].x = border.x;
            QuadVert[1].y = border.y;
            QuadVert[2].x = rect.width - border.z;
            QuadVert[2].y = rect.height - border.w;
                
            for (var i = 0; i < 4; ++i)
            {
                QuadVert[i].x += rect.x;
                QuadVert[i].y += rect.y;
            }

            return QuadVert;
        }
        public bool RaycastNineSliced(Vector2 localHitPoint,Rect rect,Vector4 padding,Vector4 border,bool raycastCenter = false){

            var posArr = NineSlicedKeyPoint(rect,padding,border);
            for (var i = 0; i < 3; ++i)
            {
                var x = i + 1;
                for (var j = 0; j < 3; ++j)
                {
                    // Cell (i, j) spans key points i..i+1 on x and j..j+1 on y. With raycastCenter
                    // false the middle cell is a hole that never reports a hit.
                    if (!raycastCenter && i == 1 && j == 1)
                        continue;

                    var y = j + 1;
                    var quadRect = Rect.MinMaxRect(posArr[i].x,posArr[j].y,posArr[x].x,posArr[y].y) ;  
                    if (quadRect.Contains(localHitPoint))
                        return true;
                }
            }
            return false;
        }      


    }


}
