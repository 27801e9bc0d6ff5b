namespace UIFramework
{
    using Newtonsoft.Json.Linq;
    
    public class UIImageData : UIControlData
    {
        public int imageType = 0;
        public bool mask = false;
        public bool showMaskGraphic = false;
        public bool raycastTarget = false;
        /// <summary>
        /// The colour lives in four separate floats, so the JSON needs four keys, ColorR to ColorA,
        /// rather than one vector.
        /// </summary>
        public float ColorR = 0f;
        public float ColorG = 0f;
        public float ColorB = 0f;
        public float ColorA = 0f;

        public UIImageData()
        {
        }

		public override void Parse(JObject jObj)
		{
			base.Parse(jObj);
			JsonHelper.TryGetJObjIntValByKey(jObj, "imageType", out imageType);
			JsonHelper.TryGetJObjBoolValByKey(jObj, "mask", out mask);
			JsonHelper.TryGetJObjBoolValByKey(jObj, "showMaskGraphic", out showMaskGraphic);
			JsonHelper.TryGetJObjFloatValByKey(jObj, "ColorR", out ColorR);
			JsonHelper.TryGetJObjFloatValByKey(jObj, "ColorG", out ColorG);
			JsonHelper.TryGetJObjFloatValByKey(jObj, "ColorB", out ColorB);
			JsonHelper.TryGetJObjFloatValByKey(jObj, "ColorA", out ColorA);
			JsonHelper.TryGetJObjBoolValByKey(jObj, "raycastTarget", out raycastTarget);
		}
    }
}
