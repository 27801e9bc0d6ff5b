/*
 * Builds up the query settings for an asset search through chained setters, and each setter
 * returns the same instance so calls can be strung together. The list setters join their entries
 * into one comma-separated string. The category and order-by setters first drop a leading
 * "category=" or "orderby=" prefix, with or without a leading "&", so callers may pass either bare
 * values or ready-made query fragments. ProcessedFilter then fills ResType, Include and Coverage
 * with fixed defaults where they are still null or empty. The results sit in public properties,
 * which can also be set directly.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace PririNia.QUANONEXHttpClient
{
    public class CategoryAssetsFilter
    {
        public CategoryAssetsFilter SetResType(string resType)
        {
            this.ResType = resType;
            return this;
        }

        public CategoryAssetsFilter SetWords(string words)
        {
            this.Words = words;
            return this;
        }

        public CategoryAssetsFilter SetCoverage(string words)
        {
            this.Coverage = words;
            return this;
        }

        /// <summary>
        /// Joins the non-empty entries with commas after stripping a leading "&amp;category=" or
        /// "category=". Example: ["&amp;category=A", "category=B", "C", null] gives "A,B,C". A null
        /// or empty list leaves Category as it was, while a list of only null or empty entries sets
        /// it to "".
        /// </summary>
        public CategoryAssetsFilter SetCategory(List<string> categories)
        {
            if (categories != null && categories.Count > 0)
            {
                StringBuilder strBuilder = new StringBuilder();
                int length = categories.Count;
                string str = null;
                for (int i = 0; i < length; i++)
                {
                    str = categories[i];

                    if (!string.IsNullOrEmpty(str))
                    {
                        // IndexOf(...) == 0 is a prefix test. The length check keeps a bare
                        // "&category=" (exactly 10 characters) unchanged rather than cutting it
                        // down to an empty entry.
                        if (str.IndexOf("&category=") == 0 && str.Length > 10)
                        {
                            str = str.Substring(10, str.Length - 10);
                        }
                        else if (str.IndexOf("category=") == 0 && str.Length > 9)
                        {
                            str = str.Substring(9, str.Length - 9);
                        }

                        strBuilder.AppendFormat("{0},", str);
                    }
                }

                // TrimEnd removes the trailing comma that the loop leaves after the last appended
                // entry.
                this.Category = strBuilder.ToString().TrimEnd(',');
            }

            return this;
        }

        /// <summary>
        /// Uses the same joining and prefix stripping as SetCategory, but the result goes to
        /// Category_exclude, and the two values are set independently.
        /// </summary>
        public CategoryAssetsFilter SetCategoryExclude(List<string> categories)
        {
            if (categories != null && categories.Count > 0)
            {
                StringBuilder strBuilder = new StringBuilder();
                int length = categories.Count;
                string str = null;
                for (int i = 0; i < length; i++)
                {
                    str = categories[i];

                    if (!string.IsNullOrEmpty(str))
                    {
                        if (str.IndexOf("&category=") == 0 && str.Length > 10)
                        {
                            str = str.Substring(10, str.Length - 10);
                        }
                        else if (str.IndexOf("category=") == 0 && str.Length > 9)
                        {
                            str = str.Substring(9, str.Length - 9);
                        }

                        strBuilder.AppendFormat("{0},", str);
                    }
                }

                this.Category_exclude = strBuilder.ToString().TrimEnd(',');
            }

            return this;
        }

        /// <summary>
        /// Stores the raw numbers and a bracketed pair, so SetLimit(0, 20) sets CurPage 0,
        /// PerPageCount 20 and Limit "(0,20)". No range check is made, so zero or negative values
        /// pass straight through.
        /// </summary>
        public CategoryAssetsFilter SetLimit(int begin, int total)
        {
            this.CurPage = begin;
            this.PerPageCount = total;
            this.Limit = string.Format("({0},{1})", begin, total);
            return this;
        }

        /// <summary>
        /// Joins the order keys with commas after stripping "&amp;orderby=" or "orderby=". The
        /// length checks of 9 and 8 keep a bare prefix as it is.
        /// </summary>
        public CategoryAssetsFilter SetOrderBy(List<string> orders)
        {
            if (orders != null && orders.Count > 0)
            {
                StringBuilder strBuilder = new StringBuilder();
                int length = orders.Count;
                string str = null;
                for (int i = 0; i < length; i++)
                {
                    str = orders[i];

                    if (str.IndexOf("&orderby=") == 0 && str.Length > 9)
                    {
                        str = str.Substring(9, str.Length - 9);
                    }
                    else if (str.IndexOf("orderby=") == 0 && str.Length > 8)
                    {
                        str = str.Substring(8, str.Length - 8);
                    }

                    strBuilder.AppendFormat("{0},", str);
                }
                this.Orderby = strBuilder.ToString().TrimEnd(',');
            }

            return this;
        }

        /// <summary>
        /// Skips null or empty entries and joins the rest with commas. A null or empty list keeps
        /// the current Include, which ProcessedFilter later defaults if it is still empty.
        /// </summary>
        public CategoryAssetsFilter SetIncludes(List<string> includes)
        {
            if (includes != null && includes.Count > 0)
            {
                StringBuilder strBuilder = new StringBuilder();
                for (int i = 0, len = includes.Count; i < len; i++)
                {
                    if (!string.IsNullOrEmpty(includes[i]))
                    {
                        strBuilder.AppendFormat("{0},", includes[i]);
                    }
                }

                this.Include = strBuilder.ToString().TrimEnd(',');
            }

            return this;
        }

        /// <summary>
        /// Joins every entry without filtering. The string overload below sets Prop directly, so a
        /// caller already holding a joined value can skip the list form.
        /// </summary>
        public CategoryAssetsFilter SetProp(List<string> props)
        {
            if (props != null && props.Count > 0)
            {
                StringBuilder strBuilder = new StringBuilder();
                for (int i = 0, len = props.Count; i < len; i++)
                {
                    strBuilder.AppendFormat("{0},", props[i]);
                }

                this.Prop = strBuilder.ToString().TrimEnd(',');
            }

            return this;
        }

        public CategoryAssetsFilter SetProp(string props)
        {
            this.Prop = props;
            return this;
        }

        public CategoryAssetsFilter SetSource(string source)
        {
            this.Source = source;
            return this;
        }

        //设置过滤数据

        public CategoryAssetsFilter ProcessedFilter()
        {
            // Defaults apply only to values still null or empty at call time, so anything set
            // earlier wins. A setter called afterwards can overwrite a default again.
            if (string.IsNullOrEmpty(this.ResType))
            {
                this.ResType = "assets";
            }

            if (string.IsNullOrEmpty(this.Include))
            {
                this.Include = "TI,LC,CG,CR";
            }

            if (string.IsNullOrEmpty(this.Coverage))
            {
                this.Coverage = "Org/nd/";
            }
            return this;
        }


        public string ResType { get; set; }

        public string Words { get; set; }

        public string Category { get; set; }

        public string Category_exclude { get; set; }

        public string Include { get; set; }

        public string Limit { get; set; }

        public string Coverage { get; set; }

        public string Prop { get; set; }

        public string Orderby { get; set; }

        /// <summary>
        /// Relation, IsRound and RoundScale have no chained setter here and are set only through
        /// their properties.
        /// </summary>
        public string Relation { get; set; }

        public string IsRound { get; set; }

        public string RoundScale { get; set; }

        public string Source { get; set; }

        /// <summary>
        /// CurPage and PerPageCount are filled by SetLimit together with Limit. Setting them
        /// directly does not update the Limit string.
        /// </summary>
        public int CurPage { get; set; }

        //每页总数量
        public int PerPageCount { get; set; }
    }
}
