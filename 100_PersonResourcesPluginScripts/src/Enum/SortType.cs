/*
 * Sort keys for resource lists, with None for no ordering.
 */
namespace PersonResourcesPlugin.Scripts.Enum
{
    /// <summary>
    ///     排序方式
    /// </summary>
    public enum SortType
    {
        None,
        CreateTime,
        UpdateTime,
        Name
    }
}
