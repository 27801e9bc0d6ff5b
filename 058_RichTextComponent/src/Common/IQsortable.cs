namespace Common
{
    /// <summary>
    /// An item that Qsort orders by the value it reports.
    /// </summary>
    public interface IQsortable
    {
        int GetSortValue();
    }
}
