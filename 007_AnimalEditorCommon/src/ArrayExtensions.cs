/*
 * Merges lists of named config items so that entries sharing a Name collapse into one, either
 * through Combine or through Append. Items coming from a second list are flagged with IsAppended
 * before merging, so later code can tell them apart from the base list. The two-list forms first
 * join or mark the lists, then hand the result to the single-list forms. Position-based variants
 * pair items by index instead of by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnimalEditor.Common
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// 配列の中にある同じ名前のCollectionRuleを合わせて返す
        /// </summary>
        /// <param name="list">List.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static List<T> CombineSame<T>(this IList<T> list) 
                                        where T : IName, IAppendable, ICombineableConfig<T>
        {
            // A null list yields an empty list, so the two-list overload below can pass a null b
            // through here.
            if (list == null)
                return new List<T>();
            
            // Maps each Name to its slot in resultList; counter always equals resultList.Count,
            // keeping first-occurrence order.
            var index = new Dictionary<string, int>();
            var resultList = new List<T>();
            var counter = 0;

            // 検索
            for (var i = 0; i < list.Count; i++)
            {
                var item = list[i];
                // Items with a null or empty Name are dropped from the result entirely.
                if (string.IsNullOrEmpty(item.Name))
                    continue;

                if (index.ContainsKey(item.Name))
                {
                    // Later duplicates fold into the earlier one: [A1, B, A2] becomes
                    // [A1.Combine(A2), B].
                    resultList[index[item.Name]] = resultList[index[item.Name]].Combine(item);
                    continue;
                }

                index.Add(item.Name, counter++);
                resultList.Add(item);
            }
            return resultList;
        }

        public static List<T> CombineSame<T>(this IList<T> a, IList<T> b) 
                                        where T : IName, IAppendable, ICombineableConfig<T>
        {
            // With a null a, only b is merged; if b is null too, the empty-list branch above
            // applies.
            if (a == null)
                return b.CombineSame();

            var others = b ?? new T[0];
            // The IsAppended flag is set lazily, when ToList enumerates the Select.
            var combinedList = a.Concat(others.Select(item => {
                item.IsAppended = true;
                return item;
            })).ToList();  
            return combinedList.CombineSame();
        }

        /// <summary>
        /// 先頭から要素を組み合わせる
        /// </summary>
        public static IList<T> CombineOneByOne<T>(this IList<T> a, IList<T> b)
                                    where T : IName, IAppendable, ICombineableConfig<T>
        {
            // Result length is the longer count; unpaired tail items are taken from whichever list
            // is longer, e.g. a of 3 and b of 1 gives [a0.Combine(b0), a1, a2].
            T[] assets = new T[Math.Max(a.Count, b.Count)];

            for (int i = 0; i < assets.Length; i++)
            {
                if (i >= a.Count)
                {
                    assets[i] = b[i];
                }
                else if (i >= b.Count)
                {
                    assets[i] = a[i];
                }
                else
                {
                    assets[i] = a[i].Combine(b[i]);
                }
            }

            return assets;
        }

        /// <summary>
        /// 組み合わせ元のIListに対して他方の配列にしかないものを
        /// 結合結果に加えることをしない結合
        /// </summary>
        public static IList<T> CombineWithOther<T>(this IList<T> a, IList<T> b)
                                    where T : IName, IAppendable, ICombineableConfig<T>
        {
            // Result length follows b, so items of a past b.Count are discarded: a of 3 and b of 2
            // gives [a0.Combine(b0), a1.Combine(b1)].
            T[] assets = new T[b.Count];

            for (int i = 0; i < assets.Length; i++)
            {
                if (i >= a.Count)
                {
                    assets[i] = b[i];
                }
                else
                {
                    assets[i] = a[i].Combine(b[i]);
                }
            }

            return assets;
        }

        /// <summary>
        /// Same name-merge as CombineSame but through Append, and the returned order is the
        /// dictionary's Values order.
        /// </summary>
        public static List<T> AppendSame<T>(this IList<T> list) 
                                                where T : IName, IAppendable, IAppendableConfig<T>
        {
            var result = new Dictionary<string, T>();

            foreach (var item in list)
            {
                if (string.IsNullOrEmpty(item.Name))
                    continue;

                if (result.ContainsKey(item.Name))
                {
                    result[item.Name] = result[item.Name].Append(item);
                    continue;
                }

                result.Add(item.Name, item);
            }
            return result.Values.ToList();
        }

        public static List<T> AppendWith<T>(this IList<T> a, IList<T> b) where T : IAppendable
        {
            // A null b returns a copy of a with no flags touched.
            if(b == null)
                return a.ToList();
            
            // Unlike the Combine path, b's items are flagged eagerly before concatenation.
            foreach(var item in b) {
                item.IsAppended = true;
            }

            return a.Concat(b).ToList();
        }

        public static List<T> AppendSame<T>(this IList<T> a, IList<T> b) 
                                                where T : IName, IAppendable, IAppendableConfig<T>
        {
            // Marks b as appended, concatenates it after a, then merges same-named entries.
            return a.AppendWith(b).AppendSame();
        }
    }
}
