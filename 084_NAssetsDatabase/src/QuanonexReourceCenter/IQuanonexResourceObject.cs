/*
 * Read-only pair of an identifier and a path, visible only inside the assembly.
 */
using NAssetsDatabase.QuanonexReourceCenter;

namespace NAssetsDatabase.QuanonexReourceCenter
{
    /// <summary>
    /// Data conversion
    /// </summary>
    internal interface IQuanonexResourceObject
    {
        string Identifier { get; }

        string Path { get; }
    }
}
