/*
 * Helpers shared by the blueprint serializers. They map GameObjects in the default scene to and
 * from scene node GUIDs, read members by reflection, test whether an argument fits a reflected
 * parameter, and check GUID text. The tag constants record how a GameObject reference was written,
 * so the reading side can rebuild it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using System.Text.RegularExpressions;

namespace BluePrint
{
    public static class BPUtils
    {
        /// <summary>
        /// Suffix added to an object's name when it has no scene node; the data node reader turns
        /// such text into a new empty GameObject.
        /// </summary>
        public static string GameObjectTag = "_GameObject";
        /// <summary>
        /// Suffix that marks a string which merely equals a live scene GUID, so that it is read
        /// back as text rather than bound to the object.
        /// </summary>
        public static string GameObjectGUITag = "_GOGuid";
        public static string BluePrintMessageTag = "_BluePrintMessage";
        public static string BPActionRoute = "BluePrintAction";
        public static string BPAttributeRoute = "BluePrintAttribute";
        public static string BPNetMessageTag = "BPNetMessage";

        /// <summary>
        /// Returns the scene node's RealObject for the GUID, or null when there is no default scene
        /// or no node has that GUID.
        /// </summary>
        public static GameObject FindGoByGuid(string guid)
        {
            
            if (SceneManager.Instance.DefaultScene?.Root.GetSceneNode(guid) == null)
            {
                return null;
            }
            return SceneManager.Instance.DefaultScene?.Root.GetSceneNode(guid).RealObject;
        }


        /// <summary>
        /// Gives the GUID of the scene node that wraps the object. An object outside the scene
        /// graph gets its name plus GameObjectTag instead, e.g. "Light" becomes "Light_GameObject".
        /// </summary>
        public static string FindGuiByGo(GameObject go)
        {
            string guid = string.Empty;
            SceneNodeDescriptor node = null;
            // 073's FindSceneNode throws for an object that is no scene node (the manager's own object).
            try { node = SceneManager.Instance.FindSceneNode(go); } catch (Exception) { }
            if (node == null)
            {
                guid = go.name + GameObjectTag;
            }
            else
            {
                guid = node.Guid;
            }
            return guid;
        }

        public static object GetValueByReflect(string variableName, object target)
        {
            Type type = target.GetType();
            FieldInfo field = type.GetField(variableName);
            object val = field?.GetValue(target);
            // A public field is read first. The property of the same name is tried when the field
            // is missing, or when the field holds null and such a property exists.
            if (val == null && (field == null || type.GetProperty(variableName) != null))
            {
                val = type.GetProperty(variableName).GetValue(target, new List<object>().ToArray());
            }
            return val;
        }

        /// <summary>
        /// Whether an argument may be passed for a parameter: null, an instance of its type, or a
        /// primitive or enum for a primitive or enum parameter, which Invoke widens (an int feeds a float).
        /// </summary>
        internal static bool FitsParameter(ParameterInfo parameter, object argument)
        {
            // A by-ref parameter is checked against its element type, so an int argument fits an
            // out int parameter.
            Type parameterType = parameter.ParameterType.IsByRef ? parameter.ParameterType.GetElementType() : parameter.ParameterType;
            return argument == null || parameterType.IsInstanceOfType(argument) ||
                ((parameterType.IsPrimitive || parameterType.IsEnum) && (argument.GetType().IsPrimitive || argument is Enum));
        }

        /// <summary>
        /// Collects every scene node object in the default scene whose name equals the given name,
        /// in scene node order; the list is empty when there is no default scene.
        /// </summary>
        public static List<GameObject> FindGosByName(string name)
        {
            List<GameObject> gameObjects = new List<GameObject>();
            if (SceneManager.Instance.DefaultScene == null)
            {
                return gameObjects;
            }
            SceneDescriptor sceneDespition = SceneManager.Instance.DefaultScene.Root;
            for (int i = 0; i < sceneDespition.SceneNodes.Count; i++)
            {
                GameObject go = sceneDespition.SceneNodes[i].RealObject;
                if (go.name.CompareTo(name) == 0)
                {
                    gameObjects.Add(go);
                }
            }
            return gameObjects;
        }

        public static bool IsValidGuid(string resID)
        {
            if (string.IsNullOrEmpty(resID)) return false;

            // Accepts only the bare 8-4-4-4-12 hexadecimal form, in either letter case; braces,
            // parentheses or surrounding spaces fail the match.
            var match = Regex.Match(resID, @"^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$",
                RegexOptions.IgnoreCase);

            return match.Success;
        }

        /// <summary>
        /// 是否有死循环
        /// </summary>
        /// <param name="bpNodes"></param>
        /// <returns></returns>
        public static bool IsCliseCircle(List<CBaseBluePrintNode> bpNodes)
        {
            return false;
        }
    }
}
