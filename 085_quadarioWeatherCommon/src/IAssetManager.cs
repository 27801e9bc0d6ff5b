using System;

namespace quadario.Weather.Common
{
    /// <summary>
    /// Loads a resource id as the kind of asset its ResType names; the callback gets the asset (a
    /// string for text kinds) or a failed result.
    /// </summary>
    public interface IAssetManager
    {
        void Load(ResType resType, string resId, Action<AsyncResult<object>> completeCb, Action<float> progressCb = null);
    }
}
