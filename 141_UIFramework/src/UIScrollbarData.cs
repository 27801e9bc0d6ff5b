namespace UIFramework
{
    using Newtonsoft.Json.Linq;
    
    public class UIScrollbarData : UISelectableData
    {
        public string handleRect = null;
        public int direction = 0;
        public float value = 0f;
        public float size = 0f;
        /// <summary>
        /// numberOfSteps is read as an integer with no range check.
        /// </summary>
        public int numberOfSteps = 0;

        public UIScrollbarData()
        {
        }

		public override void Parse(JObject jObj)
		{
			base.Parse(jObj);
			JsonHelper.TryGetJObjStrValByKey(jObj, "handleRect", out handleRect);
			JsonHelper.TryGetJObjIntValByKey(jObj, "direction", out direction);
			JsonHelper.TryGetJObjFloatValByKey(jObj, "value", out value);
			JsonHelper.TryGetJObjFloatValByKey(jObj, "size", out size);
			JsonHelper.TryGetJObjIntValByKey(jObj, "numberOfSteps", out numberOfSteps);
		}
    }
}
