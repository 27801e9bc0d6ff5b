/*
 * Creates one persistent helper object that tracks whether the pointer is over any active web
 * component and shuts the plugin down when the application quits. InternalPluginHelper.Init builds
 * that object once. WebPluginMgrHelper.Update writes the shared ActiveFocus flag on each mouse
 * release, and IsAnyWebComponentActiveFocus reads it back. IsMouseInputActiveInWebComponent
 * answers hover queries on demand by scanning the active components each time it is read.
 */
namespace CEF
{
	using System;
	using UnityEngine;

	internal class InternalPluginHelper
	{
        
        /// <summary>
        /// Guards Init so that repeated calls create no second helper object.
        /// </summary>
        private static bool _bInit = false;

        public static bool UntializeOnApplicationQuit { get; set; }
        /// <summary>
        /// Any wordcard is active? call this propery in update.
        /// </summary>
        public static bool ActiveFocus { get; set; }

        public static void Init()
        {
            if(_bInit)
            {
                return;
            }
            // The flag is set before the object is created, so a second call returns early.
            _bInit = true;
            var go = new GameObject("PluginMgrHelper");
            go.AddComponent<WebPluginMgrHelper>();
            // Keeps the helper alive across scene loads, so Update keeps tracking focus and
            // OnApplicationQuit still runs on the final scene.
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

       
    }


    /// <summary>
    /// helper script for engine plugin management init/uninit service
    /// </summary>
    public class WebPluginMgrHelper : MonoBehaviour
    {
        /// <summary>
        /// judge if mouse is in area of wordcard.
        /// </summary>
        public static bool IsMouseInputActiveInWebComponent
        {
            get
            {
                bool ret = false;
                // Only the first active component whose content reports the pointer inside decides
                // the result, because the loop breaks on that hit; later overlapping components
                // are not consulted.
                var activelist = WebComponentsMgr.Instance.GetActiveInHierarchyComponents();
                for (int n = 0; n < activelist.Count; ++n)
                {
                    var component = activelist[n];
                    if (component.WebComponent.WebContent.IsMousePositionInRectangle())
                    {
                        // Components with a RawImageRaycastFilter defer to the filter's raycast
                        // check with the main camera, so the pointer can be inside the rectangle
                        // and still return false.
                        var filter = component.GetComponent<RawImageRaycastFilter>();
                        if (filter != null)
                        {
                            ret = filter.IsRaycastLocationValid(Input.mousePosition, Camera.main);
                            break;
                        }
                        else
                        {
                            ret = true;
                            break;
                        }
                    }
                }
                return ret;
            }
        }

        public static bool IsAnyWebComponentActiveFocus
        {
            get
            {
                return InternalPluginHelper.ActiveFocus;
            }

        }

        private void Update()
        {
            // predicate if wordcard  is focus
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
            {
                bool focused = false;
                // Focus becomes true if the pointer is inside any active component at the moment
                // of release, and false otherwise.
                var activelist = WebComponentsMgr.Instance.GetActiveInHierarchyComponents();
                for (int n = 0; n < activelist.Count; ++n)
                {
                    if (activelist[n].WebComponent.WebContent.IsMousePositionInRectangle())
                    {
                        focused = true;
                        break;
                        
                    }
                }
                InternalPluginHelper.ActiveFocus = focused;
            }
        }

        void OnApplicationQuit()
        {
            // IsQuitting is set before UnInit, so any code that checks it during teardown already
            // sees the quit state.
            QuariVikLib.Instance.IsQuitting = true;
            WebPluginMgr.UnInit();
            // The editor-specific release runs only when the static option on WebPluginMgr is
            // enabled.
            if (WebPluginMgr.DefaultReleaseWindowProcInUnityEditorOnApplicationQuit)
            {
               QuariVikLib.Instance.ReleaseInUnityEditor();
            }
        }
    }
}
