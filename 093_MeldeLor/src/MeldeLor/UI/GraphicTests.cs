/*
 * Context-menu helper that logs the assigned graphic's rect and pixel-adjusted rect as min/max
 * corners. These are the two rects FrameBorder feeds into border scaling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MeldeLor.UI;
namespace MeldeLor.UI{
    public class GraphicTests : MonoBehaviour {


        public Graphic graphic;

        [ContextMenu("AdjustedRect")]
        void AdjustedRect()
        {
            var rect = graphic.rectTransform.rect;           
            var adjustedRect = graphic.GetPixelAdjustedRect();
            Debug.Log("rect:" + rect.xMin + "," + rect.yMin + "," + rect.xMax + "," + rect.yMax);
            Debug.Log("adjustedRect:" + adjustedRect.xMin + "," + adjustedRect.yMin + "," + adjustedRect.xMax + "," + adjustedRect.yMax);
        }


     
    }
}
