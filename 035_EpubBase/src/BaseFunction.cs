/*
 * Supplies a fresh random GUID as text through one static helper.
 */
using System;

namespace EpubBase
{
    public class BaseFunction
    {
        public static string CreateGUID()
        {
            Guid dotted = Guid.NewGuid();
            // The default format yields 36 characters: hyphen-separated hexadecimal groups.
            return dotted.ToString();
        }
    }
}
