/*
 * Extends control data with four color channels read from the "ColorR" to "ColorA" keys after the
 * base fields are parsed. Because the JsonHelper float reader resets its out value to 0 first, a
 * missing or unparseable key sets that channel to 0, even if it held another value.
 */
using Newtonsoft.Json.Linq;

namespace UIFramework
{
    public class UIRawImageData : UIControlData
    {
        public float ColorR = 0.0f;
        public float ColorG = 0.0f;
        public float ColorB = 0.0f;
        public float ColorA = 0.0f;

        public override void Parse(JObject jObj)
        {
            base.Parse(jObj);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "ColorR", out ColorR);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "ColorG", out ColorG);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "ColorB", out ColorB);
            JsonHelper.TryGetJObjFloatValByKey(jObj, "ColorA", out ColorA);

        }
    }
}
