/*
 * Sorts a range of a list in place with a recursive quicksort, taking the middle element's sort
 * value as the pivot. Elements equal to the pivot are swapped and skipped from both sides, so runs
 * of equal values still split the range.
 */
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// In-place quicksort of list[low..high] (both bounds inclusive) by GetSortValue, ascending.
    /// </summary>
    public static class Qsort<T> where T : IQsortable
    {
        public static void Sort(int low, int high, List<T> list)
        {
            // Covers one-element and empty ranges, e.g. Sort(0, -1, list) on an empty list.
            if (low >= high)
            {
                return;
            }
            int pivot = list[(low + high) / 2].GetSortValue();
            int i = low;
            int j = high;
            while (i <= j)
            {
                while (list[i].GetSortValue() < pivot) i++;
                while (list[j].GetSortValue() > pivot) j--;
                if (i <= j)
                {
                    T tmp = list[i];
                    list[i] = list[j];
                    list[j] = tmp;
                    i++;
                    j--;
                }
            }
            // After the loop j < i; everything up to j is at most the pivot and everything from i
            // is at least it.
            Sort(low, j, list);
            Sort(i, high, list);
        }
    }
}
