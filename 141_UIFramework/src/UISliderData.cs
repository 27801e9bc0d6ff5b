namespace UIFramework
{
    using Newtonsoft.Json.Linq;
    
    public class UISliderData : UISelectableData
    {
        public string fillRect = null;
        public string handleRect = null;
        public int direction = 0;
        /// <summary>
        /// minValue and maxValue are read as given; nothing here checks that min is below max or
        /// that value lies between them.
        /// </summary>
        public float minValue = 0f;
        public float maxValue = 0f;
        public bool wholeNumbers = false;
        public float value = 0f;

        public UISliderData()
        {
        }

		public override void Parse(JObject jObj)
		{
			base.Parse(jObj);
            JsonHelper.TryGetJObjStrValByKey(jObj, "fillRect", out fillRect);
            JsonHelper.TryGetJObjStrValByKey(jObj, "handleRect", out handleRect);
            JsonHelper.TryGetJObjIntValByKey(jObj, "direction", out direction);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "minValue", out minValue);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "maxValue", out maxValue);
            JsonHelper.TryGetJObjBoolValByKey(jObj, "wholeNumbers", out wholeNumbers);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "value", out value);
		}
    }
}
