/*
 * Fills fields that match Unity's Text component from JSON, plus a gradient flag with top and
 * bottom colours. Colours arrive as JsonFloatVector4 values, while alignment, style and overflow
 * modes arrive as ints. Parse reads the base control data first, then each text key.
 */
using Newtonsoft.Json.Linq;

namespace UIFramework
{
    /// <summary>
    /// 对应UnityEngine.UI.Text
    /// </summary>
    public class UITextData : UIControlData
    {
        /// <summary>
        /// Without a fontSize key the text keeps 18.
        /// </summary>
        public int fontSize = 18;
        /// <summary>
        /// Starts as JsonFloatVector4.Zero, but after Parse it holds whatever the helper writes,
        /// because the out argument is always assigned.
        /// </summary>
        public JsonFloatVector4 fontColor = JsonFloatVector4.Zero;
        public int textAlignment = 0;
        public string font = null;
        public int fontStyle = 0;
        public float lineSpacing = 0f;
        public bool richText = false;
        public int horizontalOverflow = 0;
        public int verticalOverflow = 0;

        //渐变色
        public bool hasGradient = false;
        public JsonFloatVector4 topColor = JsonFloatVector4.Zero;
        public JsonFloatVector4 bottomColor = JsonFloatVector4.Zero;

        public bool raycastTarget = false;

        public override void Parse(JObject jObj)
        {
            base.Parse(jObj);
            // The helper must assign its out argument, so an unguarded call would replace 18 even
            // when the key is absent. Only fontSize gets this check.
            if (jObj["fontSize"] != null)
                JsonHelper.TryGetJObjIntValByKey(jObj, "fontSize", out fontSize);
            JsonHelper.TryGetJsonFloatVec4ByKey(jObj, "fontColor", out fontColor);
            JsonHelper.TryGetJObjIntValByKey(jObj, "textAlignment", out textAlignment);
            JsonHelper.TryGetJObjStrValByKey(jObj, "font", out font);
            JsonHelper.TryGetJObjIntValByKey(jObj, "fontStyle", out fontStyle);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "lineSpacing", out lineSpacing);
            JsonHelper.TryGetJObjBoolValByKey(jObj, "richText", out richText);
            JsonHelper.TryGetJObjIntValByKey(jObj, "horizontalOverflow", out horizontalOverflow);
            JsonHelper.TryGetJObjIntValByKey(jObj, "verticalOverflow", out verticalOverflow);
            // The flag marks whether topColor and bottomColor apply, yet both are read regardless
            // of its value.
            JsonHelper.TryGetJObjBoolValByKey(jObj, "hasGradient", out hasGradient);
            JsonHelper.TryGetJsonFloatVec4ByKey(jObj, "topColor", out topColor);
            JsonHelper.TryGetJsonFloatVec4ByKey(jObj, "bottomColor", out bottomColor);
            JsonHelper.TryGetJObjBoolValByKey(jObj, "raycastTarget", out raycastTarget);
        }
    }
}
