/*
 * Moves image-effect components between cameras, matching them by full type name. Only the names
 * in lensEffectComponents are handled. AddLensEffectComponents finds the first Camera in a scene
 * root's hierarchy, takes the listed effects from that camera's GameObject, and adds copies of
 * them to the target camera. RemoveLensEffectComponents destroys the same listed types on a
 * camera. A copy carries only the original's public field values.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace GUISceneManager
{
    internal class LensEffectUtil
    {
        /// <summary>
        /// Names are resolved by GetComponent(string); a name whose type is not on the object just
        /// yields null and is skipped.
        /// </summary>
        static private List<string> lensEffectComponents = new List<string>() { "UnityStandardAssets.ImageEffects.Bloom", "UnityEngine.ScreenSpaceReflectionComponent" };

        public static void AddLensEffectComponents(Camera camera, GameObject sceneRoot)
        {
            // The null-conditional also covers a null camera, so both null cases return without
            // effect.
            if (camera?.gameObject == null)
            {
                return;
            }
            List<Component> effectComps = SearchLensEffect(sceneRoot);
            foreach (Component comp in effectComps)
            {
                CopyComponent(comp, camera.gameObject);
                Debug.Log(string.Format("Camera Add LensEffect: {0}", comp.GetType().ToString()));
            }
        }

        public static void RemoveLensEffectComponents(Camera camera)
        {
            if (camera?.gameObject == null)
            {
                return;
            }
            foreach (var effect in lensEffectComponents)
            {
                Component bloom = camera.gameObject.GetComponent(effect);
                if (bloom != null)
                {
                    // Object.Destroy is deferred to the end of the frame, so the components still
                    // exist until then.
                    GameObject.Destroy(bloom);
                }
            }
        }

        public static List<Component> SearchLensEffect(GameObject sceneRoot)
        {
            List<Component> lensEffects = new List<Component>();
            Camera camera = GetComponentInChildren<Camera>(sceneRoot);
            if (camera != null)
            {
                var cameraGobj = camera.gameObject;
                foreach (string effect in lensEffectComponents)
                {
                    
                    Component lensEffect = cameraGobj.GetComponent(effect);
                    if (lensEffect != null)
                    {
                        lensEffects.Add(lensEffect);
                    }
                }
            }
            return lensEffects;
        }

        /// <summary>
        /// Logs the full type name of every component on go.
        /// </summary>
        private static void OuputTypeOfComponent(GameObject go)
        {
            Component[] comps = go.GetComponents<Component>();
            foreach (Component comp in comps)
            {
                Debug.Log(comp.GetType().ToString());
            }
        }

        /// <summary>
        /// Depth-first search. It checks the node itself, then each child in index order, exploring
        /// a child's whole subtree before the next child. It returns the first match, or null.
        /// </summary>
        private static TType GetComponentInChildren<TType>(GameObject objRoot) where TType : UnityEngine.Component
        {
            var comp = objRoot.GetComponent<TType>();
            if (null == comp)
            {
                Transform tranRoot = objRoot.transform;
                int count = tranRoot.childCount;
                for (int i = 0; i < count; ++i)
                {
                    comp = GetComponentInChildren<TType>(tranRoot.GetChild(i).gameObject);
                    if (null != comp)
                    {
                        break;
                    }
                }
            }

            return comp;
        }

        private static Component CopyComponent(Component original, GameObject destination)
        {
            System.Type type = original.GetType();
            Component copy = destination.AddComponent(type);
            // Copied fields can be restricted with BindingFlags
            System.Reflection.FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo field in fields)
            {
                // GetFields() without flags returns only public fields, so properties and private
                // serialized fields keep the defaults of the newly added component.
                field.SetValue(copy, field.GetValue(original));
            }
            return copy;
        }
    }
}
