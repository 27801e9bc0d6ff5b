namespace UIFramework
{
    using Newtonsoft.Json.Linq;
    
    public class UIToggleData : UISelectableData
    {
        public string graphic = null;
        public string group = null;
        public bool isOn = false;
        /// <summary>
        /// toggleTransition is an integer with no range check.
        /// </summary>
        public int toggleTransition = 0;

        public UIToggleData()
        {
        }

		public override void Parse(JObject jObj)
		{
			base.Parse(jObj);
            JsonHelper.TryGetJObjBoolValByKey(jObj, "isOn", out isOn);
            JsonHelper.TryGetJObjIntValByKey(jObj, "toggleTransition", out toggleTransition);
            JsonHelper.TryGetJObjStrValByKey(jObj, "graphic", out graphic);
            JsonHelper.TryGetJObjStrValByKey(jObj, "group", out group);
		}
    }
}
