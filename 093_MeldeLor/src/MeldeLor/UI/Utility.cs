/*
 * Static helpers for building UI objects. They cover parenting with layer propagation, default
 * text and button colors, anchored placement, and formatting millisecond durations as mm:ss.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MeldeLor.UI{
    public static class Utility{

        /// <summary>
        /// A null parent leaves the child untouched. Otherwise local transform values are kept, and
        /// the child and all its descendants take the parent's layer.
        /// </summary>
        public static void SetParentAndAlign(this GameObject child,GameObject parent){
            if(parent == null) return ;
            child.transform.SetParent(parent.transform,false);
            SetLayerRecursively(child,parent.layer);
        }
        /// <summary>
        /// Depth-first recursion over the whole hierarchy below go.
        /// </summary>
        public static void SetLayerRecursively(GameObject go,int layer){
            go.layer = layer;
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; ++i)
                SetLayerRecursively(t.GetChild(i).gameObject,layer); 
        }

        public static void  SetDefaultTextValues(UnityEngine.UI.Text lbl) {
            // Set text values we want across UI elements in default.
            lbl.color = new Color(50/255f, 50/255f, 50/255f, 1);
            lbl.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        }


        public static void SetDefaultColorTransitionValues(Selectable selectable) {
            if (selectable == null)
            {
                throw new System.ArgumentNullException("selectable");
            }
            // ColorBlock is a struct, so a copy is edited and then written back; assigning a field
            // of selectable.colors directly would not compile.
            var colors = selectable.colors;
            colors.highlightedColor = new Color(0.882f, 0.882f, 0.882f);    
            colors.pressedColor = new Color(0.698f, 0.698f, 0.698f);    
            colors.disabledColor = new Color(0.521f, 0.521f, 0.521f);  
            selectable.colors = colors;
        }


        /// <summary>
        /// target must have a RectTransform, or rect is null. Parenting with false keeps local
        /// values, which the given anchors, size and position then overwrite.
        /// </summary>
        public static void SetPositonAndAlign(GameObject target, GameObject root, Vector2 anchorMin,Vector2 anchorMax, Vector3 pos, Vector2 sizeDelta)
        {            
            target.transform.SetParent(root.transform, false);
            var rect = target.GetComponent<RectTransform>();
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;
            rect.sizeDelta = sizeDelta;
            rect.anchoredPosition3D = pos;
        }

        /// <summary>
        /// Joins two durations with a slash; for example, 65000 and 125400 ms give 01:05/02:05.
        /// </summary>
        public static string TimeFormat(long v1,long v2){

            return TimeParse(v1) +  "/" + TimeParse(v2);
        }

        /// <summary>
        /// Duration is in milliseconds: minutes are whole 60000-ms blocks and seconds are the
        /// remainder, rounded. Math.Round sends halves to the even number, so 2500 ms gives 2
        /// seconds and 3500 ms gives 4.
        /// </summary>
        public static string TimeParse(long duration)
        {
            string text = "";        
            long minutes = duration / 60000;
            long restMilliseconds = duration % 60000;
            long seconds = (long)System.Math.Round((double)((float)restMilliseconds / 1000f));
            // This pads only to two digits; 100 or more minutes prints every digit.
            if (minutes < 10)
            {
                text += "0";
            }
        
            text = string.Concat(new object[] { text, minutes, ":" });
            if (seconds < 10)
            {
                text += "0";
            }
            text = string.Concat(new object[] { text, seconds});      

            return text;
        }
    }
}
