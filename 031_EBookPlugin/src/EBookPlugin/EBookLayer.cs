/*
 * Holds the layer names the plugin uses, plus masks and layer indices derived from them once, when
 * the class is first touched. LayerMask.GetMask sets one bit per layer index, so the built-in
 * "Default" layer 0 gives mask 1 and "UI" layer 5 gives mask 32.
 */
using UnityEngine;

namespace EBookPlugin
{
    public class EBookLayer
    {
        public static readonly string defaultLayerName = "Default";
        public static readonly string uiLayerName = "UI";
        public static readonly string bookCanvasLayerName = "BookCanvas";
        public static readonly string book3DModelLayerName = "Book3DModel";
        public static readonly string paintPanelLayerName = "layer_staticitem";

        /// <summary>
        /// A name not defined in the project's layer settings contributes no bit, so its mask is 0.
        /// </summary>
        public static readonly LayerMask defaultLayerMask = LayerMask.GetMask(new[] {defaultLayerName});
        public static readonly LayerMask uiLayerMask = LayerMask.GetMask(new[] {uiLayerName});
        public static readonly LayerMask bookCanvasLayerMask = LayerMask.GetMask(new[] {bookCanvasLayerName});
        public static readonly LayerMask book3DModelLayerMask = LayerMask.GetMask(new[] {book3DModelLayerName});
        public static readonly LayerMask paintPanelLayerMask = LayerMask.GetMask(new[] {paintPanelLayerName});

        /// <summary>
        /// NameToLayer gives the layer index, or -1 when the name is not defined.
        /// </summary>
        public static readonly int defaultLayer = LayerMask.NameToLayer(defaultLayerName);
        public static readonly int uiLayer = LayerMask.NameToLayer(uiLayerName);
        public static readonly int bookCanvasLayer = LayerMask.NameToLayer(bookCanvasLayerName);
        public static readonly int book3DModelLayer = LayerMask.NameToLayer(book3DModelLayerName);
        public static readonly int paintPanelLayer = LayerMask.GetMask(new[] {paintPanelLayerName});
    }
}
