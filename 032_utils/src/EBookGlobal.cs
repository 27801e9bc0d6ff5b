/*
 * Process-wide static strings for the current book's resource id, name and author, each starting
 * empty.
 */
using UnityEngine;

namespace utils
{
    public static class EBookGlobal
    {
        public static string bookResId = string.Empty;
        public static string bookName = string.Empty;
        public static string bookAuthor = string.Empty;

    }
}
