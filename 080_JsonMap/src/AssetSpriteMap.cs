/*
 * Maps JSON onto an AssetSprite using only the inherited AssetObjectMap logic, then returns the
 * same object it was given.
 */
using Autofac;
using NAssetsDatabase;
using SimpleJSON;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(AssetSprite))]
    public class AssetSpriteMap : AssetObjectMap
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
