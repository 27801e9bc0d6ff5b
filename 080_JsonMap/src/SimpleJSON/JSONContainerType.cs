/*
 * Distinguishes the two JSON container kinds, arrays and objects.
 */
namespace SimpleJSON
{
    public enum JSONContainerType { Array, Object }
}
