namespace NAssetsDatabase.NAssetsBinder
{
    /// <summary>
    /// The resource factory of the NDR service (upload a file, get a resource's local file):
    /// IQuanonexResourceFactory under the name its users take; NdrResourceFactory implements it over the NDR client.
    /// </summary>
    public interface INdrResourceFactory : IQuanonexResourceFactory
    {
    }
}
