/*
 * Holds dropdown settings from JSON: Parse runs the selectable base first, then copies template,
 * caption and item strings and the integer value.
 */
namespace UIFramework
{
    using Newtonsoft.Json.Linq;
    
    public class UIDropdownData : UISelectableData
    {
        public string template = null;
        public string captionText = null;
        public string captionImage = null;
        public string itemText = null;
        public string itemImage = null;
        public int value = 0;

        public UIDropdownData()
        {
        }

		public override void Parse(JObject jObj)
		{
			base.Parse(jObj);
			// Each helper writes through an out parameter, so every field is assigned on each call
			// and the initializers above do not act as fallbacks.
			JsonHelper.TryGetJObjStrValByKey(jObj, "template", out template);
			JsonHelper.TryGetJObjStrValByKey(jObj, "captionText", out captionText);
			JsonHelper.TryGetJObjStrValByKey(jObj, "captionImage", out captionImage);
			JsonHelper.TryGetJObjStrValByKey(jObj, "itemText", out itemText);
			JsonHelper.TryGetJObjStrValByKey(jObj, "itemImage", out itemImage);
			JsonHelper.TryGetJObjIntValByKey(jObj, "value", out value);
		}
    }
}
