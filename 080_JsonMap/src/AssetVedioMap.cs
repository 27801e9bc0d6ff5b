/*
 * Fills an AssetVedio from JSON using only the inherited AssetObjectMap logic; whatever the base
 * returns is ignored, and the passed object comes back.
 */
using Autofac;
using NAssetsDatabase;
using SimpleJSON;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(AssetVedio))]
    public class AssetVedioMap : AssetObjectMap
    {
        #region IMap

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            return obj;
        }

        #endregion
    }
}
