namespace UIFramework
{
    using Newtonsoft.Json.Linq;
    
    public class UIInputFieldData : UISelectableData
    {
        public int lineType = 0;
        /// <summary>
        /// textComponent and placeholder are strings taken from JSON as given; nothing here
        /// resolves them to objects.
        /// </summary>
        public string textComponent = null;
        /// <summary>
        /// text starts empty rather than null, but Parse assigns it through an out parameter, so
        /// after parsing it holds whatever the helper returns for the text key.
        /// </summary>
        public string text = string.Empty;
        public int characterLimit = 0;
        /// <summary>
        /// contentType and lineType are plain integers here; no range is checked when they are
        /// read.
        /// </summary>
        public int contentType = 0;
        public string placeholder = null;
        public float caretBlinkRate = 0f;
        public int caretWidth = 0;
        /// <summary>
        /// customCaretColor is stored beside the caret channels; Parse reads the channels whether
        /// or not the flag is set.
        /// </summary>
        public bool customCaretColor = false;
        public float caretColorR = 0f;
        public float caretColorG = 0f;
        public float caretColorB = 0f;
        public float caretColorA = 0f;
        /// <summary>
        /// The selection colour channels are read independently of customCaretColor.
        /// </summary>
        public float selectionColorR = 0f;
        public float selectionColorG = 0f;
        public float selectionColorB = 0f;
        public float selectionColorA = 0f;
        public bool hideMobileInput = false;
        public bool readOnly = false;

        public UIInputFieldData()
        {
        }

		public override void Parse(JObject jObj)      
		{
			// The selectable base runs first, so its shared keys are filled before this class
			// reads its own.
			base.Parse(jObj);
            JsonHelper.TryGetJObjStrValByKey(jObj, "textComponent", out textComponent);
            JsonHelper.TryGetJObjStrValByKey(jObj, "text", out text);
            JsonHelper.TryGetJObjIntValByKey(jObj, "characterLimit", out characterLimit);
            JsonHelper.TryGetJObjIntValByKey(jObj, "contentType", out contentType);
            JsonHelper.TryGetJObjIntValByKey(jObj, "lineType", out lineType);
            JsonHelper.TryGetJObjStrValByKey(jObj, "placeholder", out placeholder);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "caretBlinkRate", out caretBlinkRate);
            JsonHelper.TryGetJObjIntValByKey(jObj, "caretWidth", out caretWidth);
            JsonHelper.TryGetJObjBoolValByKey(jObj, "customCaretColor", out customCaretColor);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "caretColorR", out caretColorR);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "caretColorG", out caretColorG);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "caretColorB", out caretColorB);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "caretColorA", out caretColorA);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "selectionColorR", out selectionColorR);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "selectionColorG", out selectionColorG);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "selectionColorB", out selectionColorB);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "selectionColorA", out selectionColorA);
            JsonHelper.TryGetJObjBoolValByKey(jObj, "hideMobileInput", out hideMobileInput);
            JsonHelper.TryGetJObjBoolValByKey(jObj, "readOnly", out readOnly);
        }
    }
}
