/*
 * Holds one UI control's description read from JSON and builds a tree of these descriptions. Parse
 * copies the string, vector and flag fields from a JObject, then the nested layout, grid,
 * size-fitter and toggle-group settings objects. It then walks the "children" array, choosing each
 * child's class from that child's "dataType" string and calling Parse on it, so the whole tree
 * fills in one pass. The settings classes below it start as null on a control, and the structs are
 * plain holders of four ints or floats. An exception anywhere in Parse is logged and ends parsing
 * at that point.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UIFramework
{
    /// <summary>
    /// Every field starts at a default, but only scale (one) and active (true) are read behind a
    /// presence check, so only those two defaults survive a missing key.
    /// </summary>
    public class UIControlData
    {
        public string name = string.Empty;
        public string type = string.Empty;
        public string dataType = string.Empty;
        public string resource = string.Empty;
        public string content = string.Empty;

        public string prefabName = string.Empty;
        public string material = string.Empty;

        /// <summary>
        /// Filled only by Parse, which never clears it, so parsing into the same instance twice
        /// appends a second set of children.
        /// </summary>
        public List<UIControlData> children = new List<UIControlData>();

        public JsonVector2 anchoredPosition = JsonVector2.Zero;
        public JsonVector2 sizeDelta = JsonVector2.Zero;
        public JsonVector2 anchorMin = JsonVector2.Zero;
        public JsonVector2 anchorMax = JsonVector2.Zero;
        public JsonVector2 offsetMin = JsonVector2.Zero;
        public JsonVector2 offsetMax = JsonVector2.Zero;
        public JsonVector2 pivot = JsonVector2.Zero;

        public JsonVector3 rotation = JsonVector3.Zero;
        public JsonVector3 scale = JsonVector3.One;

        public bool active = true;

        public ContentSizeFitterData contentSizeFitter = null;
        public LayoutElementData layoutElement = null;
        public GridLayoutData gridLayout = null;
        public HorizontalVerticalLayoutData verticalLayout = null;
        public HorizontalVerticalLayoutData horizontalLayout = null;

        public ToggleGroupData toggleGroup = null;

        public virtual void Parse(JObject jObj)
        {
            try
            {
                // A null object returns before any field is touched, so all defaults stay.
                if (jObj == null)
                {
                    return;
                }

                // Each helper takes an out argument, which the language requires it to assign
                // before it returns normally. These calls therefore overwrite the fields whether
                // or not the key exists.
                JsonHelper.TryGetJObjStrValByKey(jObj, "name", out name);
                JsonHelper.TryGetJObjStrValByKey(jObj, "type", out type);
                JsonHelper.TryGetJObjStrValByKey(jObj, "dataType", out dataType);
                JsonHelper.TryGetJObjStrValByKey(jObj, "resource", out resource);
                JsonHelper.TryGetJObjStrValByKey(jObj, "content", out content);

                JsonHelper.TryGetJObjStrValByKey(jObj, "prefabName", out prefabName);
                JsonHelper.TryGetJObjStrValByKey(jObj, "material", out material);

                JsonHelper.TryGetJsonVec2ByKey(jObj, "anchoredPosition", out anchoredPosition);
                JsonHelper.TryGetJsonVec2ByKey(jObj, "sizeDelta", out sizeDelta);
                JsonHelper.TryGetJsonVec2ByKey(jObj, "anchorMin", out anchorMin);
                JsonHelper.TryGetJsonVec2ByKey(jObj, "anchorMax", out anchorMax);
                JsonHelper.TryGetJsonVec2ByKey(jObj, "offsetMin", out offsetMin);
                JsonHelper.TryGetJsonVec2ByKey(jObj, "offsetMax", out offsetMax);
                JsonHelper.TryGetJsonVec2ByKey(jObj, "pivot", out pivot);

                JsonHelper.TryGetJsonVec3ByKey(jObj, "rotation", out rotation);
                // Scale and active are read only when the key is present, because the out call
                // would otherwise replace the default of one or true with whatever the helper
                // assigns for a missing key.
                if (jObj["scale"] != null) JsonHelper.TryGetJsonVec3ByKey(jObj, "scale", out scale);

                if (jObj["active"] != null) JsonHelper.TryGetJObjBoolValByKey(jObj, "active", out active);

                // The nested settings objects follow the same out-assignment rule, so they hold
                // the helper's result even when the key is absent.
                JsonHelper.TryGetJsonClsByKey(jObj, "contentSizeFitter", out contentSizeFitter);
                JsonHelper.TryGetJsonClsByKey(jObj, "layoutElement", out layoutElement);
                JsonHelper.TryGetJsonClsByKey(jObj, "gridLayout", out gridLayout);
                JsonHelper.TryGetJsonClsByKey(jObj, "verticalLayout", out verticalLayout);
                JsonHelper.TryGetJsonClsByKey(jObj, "horizontalLayout", out horizontalLayout);

                JsonHelper.TryGetJsonClsByKey(jObj, "toggleGroup", out toggleGroup);

                JArray jArr = null;
                string jStr;

                // Children arrive either as an array of objects or, in the else branch, as a
                // string.
                if (JsonHelper.TryGetJArrayByKey(jObj, "children", out jArr))
                {
                    for (int i = 0; i < jArr.Count; i++)
                    {
                        // Each element is turned back into text and parsed as a fresh JObject. An
                        // element that is not a JSON object makes JObject.Parse throw, the outer
                        // catch logs it, and the remaining elements are skipped.
                        var jChildObj = JObject.Parse(jArr[i].ToString());
                        UIControlData child = null;
                        string dataTypeStr;

                        JsonHelper.TryGetJObjStrValByKey(jChildObj, "dataType", out dataTypeStr);

                        // The child's concrete class is resolved through PluginHelper from the
                        // "dataType" value. If that throws, a plain UIControlData is used so the
                        // child still gets the base fields.
                        try
                        {
                            child = PluginHelper.CreateClassByName<UIControlData>("UIFramework", dataTypeStr);
                        }
                        catch (Exception)
                        {
                            child = new UIControlData();
                        }
                        // Parse is virtual, so a subclass child runs its own override, and the
                        // recursion goes on through that child's children.
                        child.Parse(jChildObj);
                        if (!children.Contains(child))
                        {
                            children.Add(child);
                        }
                    }
                }
                else if (JsonHelper.TryGetJObjStrValByKey(jObj, "children", out jStr))
                {
                    // The string "this" makes the control list itself as its own child, a cycle
                    // that any recursive walk over children will reach again. Other strings are
                    // ignored.
                    if (jStr.Equals("this"))
                    {
                        if (!children.Contains(this))
                        {
                            children.Add(this);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is logged, not the stack trace, and fields assigned before the
                // failure keep their new values.
                Debug.LogError(e.Message);
            }
        }
    }

    /// <summary>
    /// Resource names for three sprite states. UISelectableComponent loads each one and waits until
    /// all three loads report back before it sets the SpriteState.
    /// </summary>
    public class SpriteSwapData
    {
        public string highlightedSpriteRes;
        public string pressedSpriteRes;
        public string disabledSpriteRes;
    }

    public class ColorTintData
    {
        public JsonFloatVector4 normalColor = JsonFloatVector4.Zero;
        public JsonFloatVector4 highlightedColor = JsonFloatVector4.Zero;
        public JsonFloatVector4 pressedColor = JsonFloatVector4.Zero;
        public JsonFloatVector4 disabledColor = JsonFloatVector4.Zero;

        public float colorMultiplier = 0;
        public float fadeDuration = 0;
    }

    public class AnimationData
    {
        public string normalTrigger = null;
        public string highlightedTrigger = null;
        public string pressedTrigger = null;
        public string disabledTrigger = null;
    }

    public class ContentSizeFitterData
    {
        public int horizontalFit = 0;
        public int verticalFit = 0;
    }

    public class LayoutElementData
    {
        public bool ignoreLayout = false;

        public float minWidth = -1;
        public float minHeight = -1;

        public float preferredWidth = -1;
        public float preferredHeight = -1;

        public float flexibleWidth = -1;
        public float flexibleHeight = -1;
    }

    public class GridLayoutData
    {
        public JsonIntVector4 padding = JsonIntVector4.Zero;

        public JsonVector2 cellSize = JsonVector2.Zero;
        public JsonVector2 spacing = JsonVector2.Zero;

        public int startCorner = 0;
        public int startAxis = 0;
        public int childAlignment = 0;

        public int constraint = 0;
    }

    /// <summary>
    /// Used for both verticalLayout and horizontalLayout in UIControlData; the field that holds it,
    /// not this class, tells the direction.
    /// </summary>
    public class HorizontalVerticalLayoutData
    {
        public JsonIntVector4 padding = JsonIntVector4.Zero;

        public float spacing = 0;

        public int childAlignment = 0;

        public bool childForceExpandWidth = false;
        public bool childForceExpandHeight = false;

        public bool childControlWidth = false;
        public bool childControlHeight = false;            
    }

    public class ToggleGroupData
    {
        public bool allowSwitchOff = false;
    }

    /// <summary>
    /// Four ints with neutral names a to d, used for padding in the grid and horizontal/vertical
    /// layout data.
    /// </summary>
    public struct JsonIntVector4
    {
        public JsonIntVector4(int a, int b, int c, int d)
        {
            this.a = a;
            this.b = b;
            this.c = c;
            this.d = d;
        }

        public static JsonIntVector4 Zero = new JsonIntVector4(0, 0, 0, 0);

        public int a;
        public int b;
        public int c;
        public int d;
    }

    public struct JsonFloatVector4
    {
        public JsonFloatVector4(float a, float b, float c, float d)
        {
            this.a = a;
            this.b = b;
            this.c = c;
            this.d = d;
        }

        public static JsonFloatVector4 Zero = new JsonFloatVector4(0, 0, 0, 0);

        public float a;
        public float b;
        public float c;
        public float d;
    }
}
