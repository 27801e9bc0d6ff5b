/*
 * An invisible UI graphic that clears its mesh so nothing is drawn, while it still takes part in
 * UI raycasts as a Graphic.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AudioFactory
{
    internal class EmptyForRaycast : MaskableGraphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
