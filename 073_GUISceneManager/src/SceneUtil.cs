/*
 * Gathers the conversions and lookups the scene manager shares. These cover node types and load
 * modes to and from the strings stored in scene XML, GUID checking, finding the tagged scene
 * object above any GameObject, and wrapping a node in the right descriptor. The type conversions
 * round-trip through the writer and reader, and the lookups return null instead of throwing when
 * nothing is found.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GUISceneManager
{
    static class SceneUtil
    {
        internal static SceneNodeType String2SceneNodeType(string resType)
        {
            switch(resType)
            {
                case "_3DP":
                case "_3DPRoot":
                case "EBOOK_PAGE":
                case "KNOWLEDGE_CARD_TEMPLATE":
                case "KNOWLEDGE_CARD_CELL":
                case "LINK3DP":
                    // Several stored names collapse into Link3DP, so reading a name and writing it
                    // back turns e.g. "_3DP" into "LINK3DP".
                    return SceneNodeType.Link3DP;
                case "CAMERA":
                    return SceneNodeType.Camera;
                case "GUI":
                    return SceneNodeType.GUI;
                case "EMPTY":
                    return SceneNodeType.Empty;
                case "_3DPPT":
                case "COPY3DP":
                    return SceneNodeType.Copy3DP;
                default:
                    // The 3DP framework's node types (ASSET_BUNDLE...) by their names.
                    SceneNodeType named;
                    // Enum.TryParse here is case-sensitive. A name that parses but orders at or
                    // before GUI yields Unknown, and so does any text that does not parse.
                    return Enum.TryParse(resType, out named) && named > SceneNodeType.GUI ? named : SceneNodeType.Unknown;
            }
        }

        internal static string SceneNodeType2String(SceneNodeType type)
        {
            switch(type)
            {
                case SceneNodeType.Link3DP:
                    return "LINK3DP";
                case SceneNodeType.Copy3DP:
                    return "COPY3DP";
                case SceneNodeType.Camera:
                    return "CAMERA";
                case SceneNodeType.GUI:
                    return "GUI";
                case SceneNodeType.Empty:
                    return "EMPTY";
                default:
                    // Types after GUI are written by their enum name, which the default branch
                    // above parses back. Earlier unmatched types become "UNKNOWN", which fails
                    // that case-sensitive parse and so also reads back as Unknown.
                    return type > SceneNodeType.GUI ? type.ToString() : "UNKNOWN";
            }
        }

        internal static bool IsValidGuid(string resID)
        {
            if (string.IsNullOrEmpty(resID))
            {
                return false;
            }

            // Accepts the 8-4-4-4-12 hex form in either letter case with nothing around it, so a
            // GUID wrapped in braces fails.
            Match guid = Regex.Match(resID, @"^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$", RegexOptions.IgnoreCase);
            return guid.Success;
        }

        internal static GameObject FindSceneObject(GameObject obj)
        {
            Transform parent = obj.transform;
            // The walk starts at obj itself, so a tagged object is its own scene object; otherwise
            // the nearest tagged ancestor wins.
            while (parent != null && parent.GetComponent<SceneNodeTagComponent>() == null)
            {
                parent = parent.parent;
            }

            if (parent == null)
            {
                Logger.LogWarning(string.Format("{0} Can't be found in ANY Scene!", obj.name));
                return null;
            }
            return parent.gameObject;
        }

        internal static SceneNode FindSceneNode(GameObject obj)
        {
            GameObject target = FindSceneObject(obj);
            if (target != null)
            {
                return target.GetComponent<SceneNodeTagComponent>().SceneNode;
            }
            return null;
        }

        internal static SceneNode GetSceneNode(GameObject go)
        {
            // Unlike FindSceneNode, this checks only the object itself, not its ancestors.
            var sceneNodeTagComponent = go.GetComponent<SceneNodeTagComponent>();
            if(sceneNodeTagComponent!=null)
            {
                return sceneNodeTagComponent.SceneNode;
            }
            return null;
        }

        internal static SceneNode GetSceneNode(WeakReference sceneNode)
        {
            if (sceneNode != null && sceneNode.IsAlive)
            {
                return sceneNode.Target as SceneNode;
            }
            return null;
        }

        internal static SceneNodeDescriptor SceneNode2Descriptor(SceneNode sceneNode)
        {
            if(sceneNode== null)
            {
                return null;
            }

            // Only a RootNode of type Link3DP becomes a SceneDescriptor; a Copy3DP root gets the
            // plain descriptor.
            if ((sceneNode as RootNode) != null && sceneNode.Type == SceneNodeType.Link3DP)
            {
                return new SceneDescriptor(sceneNode as RootNode);
            }

            return new SceneNodeDescriptor(sceneNode);
        }
        internal static string LoadMode2String(LoadMode mode)
        {
            switch(mode)
            {
                case LoadMode.Default:
                    return "Default";
                case LoadMode.Memory:
                    return "Memory";
            }
            // Any other value gives null.
            return null;
        }

        internal static LoadMode String2LoadModel(string mode)
        {
            switch (mode)
            {
                case "Default":
                    return LoadMode.Default;
                case "Memory":
                    return LoadMode.Memory;
                // Unknown text, null included, falls back to Default after a log line.
                default:
                    Debug.Log(string.Format("the LoadMode:{0} is unkonwn,return Default", mode));
                    return LoadMode.Default;
            }
        }
    }
}
