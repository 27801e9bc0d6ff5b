namespace UIFramework
{
    using Newtonsoft.Json.Linq;
    
    public class UIHrefTextData : UITextData
    {
        public JsonFloatVector4 hrefColor = JsonFloatVector4.Zero;

        public UIHrefTextData()
        {
        }

		/// <summary>
		/// The link colour is read in addition to the inherited text fields.
		/// </summary>
		public override void Parse(JObject jObj)
		{
			base.Parse(jObj);
			JsonHelper.TryGetJsonFloatVec4ByKey(jObj, "hrefColor", out hrefColor);
		}
    }
}
