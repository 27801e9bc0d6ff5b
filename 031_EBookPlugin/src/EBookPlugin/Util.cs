/*
 * Static helpers: stripping punctuation and symbols from text, checking whether the app runs on
 * Android, and setting a layer on every descendant of a GameObject.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace EBookPlugin
{
    public class Util
    {
        public static string FilterSymbol(string targetStr)
        {
            // Deletes every character in the class: spaces, brackets, and many ASCII and
            // full-width punctuation marks. Letters and digits are kept. A null string throws.
            return Regex.Replace(targetStr, @"[ \[ \] \^ \-_*×――(^)（^）$%~!@#$…&%￥—+=<>《》!！??？:：•`·、。，；,.;\""‘’“”-]", "");
        }

        public static bool IsAndroidPlat()
        {
            return Application.platform == RuntimePlatform.Android;
        }
        
        public static void SetObjLayer(GameObject go, string layerName)
        {
            if (go == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(layerName))
            {
                return;
            }
            // Only descendants are changed, recursing depth first. The object passed in keeps its
            // own layer.
            foreach (Transform t in go.transform)
            {
                Transform tf = t;
                tf.gameObject.layer = LayerMask.NameToLayer(layerName);
                SetObjLayer(tf.gameObject, layerName);
            }
        }
    }
}
