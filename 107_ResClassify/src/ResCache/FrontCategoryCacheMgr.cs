/*
 * Keeps in-memory lists of tags, dimensions and resources that mirror three SQLite tables, so
 * reads never touch the database. Init must run first: it creates the tables, then loads every row
 * into the lists. Before Init, every lookup works on empty lists. Each write changes the matching
 * list at once and then sends the SQL command. Most commands run asynchronously, while Clear and
 * the per-dimension deletes run synchronously. All queries are built as text, with string values
 * passed through Escape.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using ResClassify;
using System;
using ResClassify.Scripts.ResCache;
using ResTable;

namespace ResCache
{
    public class FrontCategoryCacheMgr
    {
        /// <summary>
        /// The three caches start empty and are replaced wholesale by LoadAllCache and by the
        /// Clear* filters, so no caller should hold on to an earlier list.
        /// </summary>
        private List<TbTag> cacheAllTags = new List<TbTag>();
        private List<TbDimension> cacheAllDimensions = new List<TbDimension>();
        private List<TbResource> cacheAllResources = new List<TbResource>();
        private static FrontCategoryCacheMgr instance = null;
        /// <summary>
        /// Created on first access; the constructor takes no arguments and touches no database, so
        /// nothing is loaded until Init is called.
        /// </summary>
        public static FrontCategoryCacheMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FrontCategoryCacheMgr();
                }
                return instance;
            }
        }

        /// <summary>
        /// CreateTable must come before LoadAllCache, because the selects read tables that may not
        /// exist yet.
        /// </summary>
        public void Init()
        {
            CreateTable();
            LoadAllCache();
        }

        /// <summary>
        /// Deletes every row in the three tables synchronously, then empties the lists; the tables
        /// themselves remain.
        /// </summary>
        public void Clear()
        {
            SqliteClient.SqlServer.Instance.Delete<TbTag>().DoCommandSync();
            SqliteClient.SqlServer.Instance.Delete<TbDimension>().DoCommandSync();
            SqliteClient.SqlServer.Instance.Delete<TbResource>().DoCommandSync();
            cacheAllTags.Clear();
            cacheAllDimensions.Clear();
            cacheAllResources.Clear();
        }

        private void CreateTable()
        {
            SqliteClient.SqlServer.Instance.CreateTable<TbTag>().DoCommandSync();
            SqliteClient.SqlServer.Instance.CreateTable<TbDimension>().DoCommandSync();
            SqliteClient.SqlServer.Instance.CreateTable<TbResource>().DoCommandSync();
        }

        private void LoadAllCache()
        {
            // Each list is replaced by the one returned from DoRead, so anything cached before
            // Init is dropped.
            cacheAllTags = SqliteClient.SqlServer.Instance.Select().DoRead<TbTag>();
            cacheAllDimensions = SqliteClient.SqlServer.Instance.Select().DoRead<TbDimension>();
            cacheAllResources = SqliteClient.SqlServer.Instance.Select().DoRead<TbResource>();
        }

        // 转义SQL字符串字面量中的单引号
        private static string Escape(string value)
        {
            // Doubling a quote keeps the value inside its literal, e.g. O'Neil becomes O''Neil;
            // null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Replaces any existing dimension with the same id instead of skipping it: the cached item
        /// is removed and a delete is queued before the new row is added and inserted.
        /// </summary>
        public void CreateDimension(string dimensionId, string area, string language)
        {
            TbDimension dimensionItem = GetDimension(dimensionId);
            if (dimensionItem != null)
            {
                cacheAllDimensions.Remove(dimensionItem);
                SqliteClient.SqlServer.Instance.Delete<TbDimension>().Where($"dimension_id='{Escape(dimensionId)}'").DoCommandAsync();
            }
            dimensionItem = new TbDimension();
            dimensionItem.DimensionId = dimensionId;
            dimensionItem.Area = area;
            dimensionItem.Language = language;
            cacheAllDimensions.Add(dimensionItem);
            SqliteClient.SqlServer.Instance.Insert<TbDimension>(dimensionItem).DoCommandAsync();
        }

        /// <summary>
        /// Unlike CreateDimension, an id already in the cache is left as it is and the incoming
        /// item is ignored. The cache grows inside the loop, so a second item with the same id in
        /// one batch is skipped too. All new items go out in one insert.
        /// </summary>
        public void CreateDimensions(List<TbDimension> dimensions)
        {
            if (dimensions == null || dimensions.Count == 0)
                return;
            List<TbDimension> cacheList = new List<TbDimension>();
            for (int i = 0; i < dimensions.Count; i++)
            {
                TbDimension dimensionItem = dimensions[i];
                TbDimension cacheItem = GetDimension(dimensionItem.DimensionId);
                if (cacheItem == null)
                {
                    cacheAllDimensions.Add(dimensionItem);
                    cacheList.Add(dimensionItem);
                }
            }
            if (cacheList.Count > 0)
            {
                SqliteClient.SqlServer.Instance.Insert<TbDimension>(cacheList).DoCommandAsync();
            }
        }

        public TbDimension GetDimension(string dimensionId)
        {
            return cacheAllDimensions.Find(o => o.DimensionId == dimensionId);
        }

        public List<TbDimension> GetDimensions()
        {
            // Returns the cache list itself, not a copy, so a caller that changes it changes the
            // cache without touching the database.
            return cacheAllDimensions;
        }

        /// <summary>
        /// Same add-if-absent rule as CreateDimensions, keyed on TagId; existing tags are never
        /// overwritten.
        /// </summary>
        public void CreateTags(List<TbTag> tags)
        {
            if (tags == null || tags.Count == 0)
                return;
            List<TbTag> cacheList = new List<TbTag>();
            for (int i = 0; i < tags.Count; i++)
            {
                TbTag tagItem = tags[i];
                TbTag cacheItem = GetTag(tagItem.TagId);
                if (cacheItem == null)
                {
                    cacheAllTags.Add(tagItem);
                    cacheList.Add(tagItem);
                }
            }
            if (cacheList.Count > 0)
            {
                SqliteClient.SqlServer.Instance.Insert<TbTag>(cacheList).DoCommandAsync();
            }
        }

        public TbTag GetTag(string tagId)
        {
            return cacheAllTags.Find(o => o.TagId == tagId);
        }

        public List<TbTag> GetTagsByDimensionId(string dimensionId)
        {
            // Gives the tags of a dimension whose ParentId is the empty string, whereas the next
            // method gives those under a given parent; a null ParentId matches neither.
            return cacheAllTags.FindAll(o => o.DimensionsId == dimensionId && o.ParentId == "");
        }

        public List<TbTag> GetTagsByDimensionIdAndTagId(string dimensionId,string tagId)
        {
            return cacheAllTags.FindAll(o => o.DimensionsId == dimensionId && o.ParentId == tagId);
        }

        private List<TbTag> GetAllTagsByDimensionId(string dimensionId)
        {
            return cacheAllTags.FindAll(o => o.DimensionsId == dimensionId);
        }

        public List<TbTag> GetTagsByParentId(string pid)
        {
            return cacheAllTags.FindAll(o => o.ParentId == pid);
        }

        /// <summary>
        /// A resource is identified by ResId plus FormatType. TagId and DimensionId hold
        /// comma-joined lists that grow across calls. For example, cached "t1,t2" plus incoming
        /// "t3" gives "t1,t2,t3". Tag membership is tested per comma-separated entry, so an incoming
        /// "t1" is not treated as present in "t10".
        /// </summary>
        public void CreateResources(List<TbResource> resources)
        {
            if (resources == null || resources.Count == 0)
                return;
            List<TbResource> cacheList = new List<TbResource>();
            for (int i = 0; i < resources.Count; i++)
            {
                TbResource resourceItem = resources[i];
                // Lookup key is ResId plus FormatType, so the same ResId in two formats is two
                // separate cache entries.
                TbResource cacheItem = GetResource(resourceItem.ResId,resourceItem.FormatType);

                if (cacheItem != null)
                {
                    // Set only when a tag or dimension list grows; any other difference in the
                    // incoming item does not cause an update.
                    bool IsUpdate = false;
                    if (!string.IsNullOrEmpty(cacheItem.TagId))
                    {
                        // Splitting on commas tests whole entries. If the incoming TagId is empty
                        // or already listed, the cached list is kept unchanged.
                        if(string.IsNullOrEmpty(resourceItem.TagId) || cacheItem.TagId.Split(',').Contains(resourceItem.TagId))
                        {
                            resourceItem.TagId = cacheItem.TagId;
                        }
                        else
                        {
                            resourceItem.TagId = cacheItem.TagId + "," + resourceItem.TagId;
                            IsUpdate = true;
                        }
                    }

                    if (!string.IsNullOrEmpty(cacheItem.DimensionId))
                    {
                        // Dimension membership is a substring test over the whole joined string,
                        // not per entry: with cached "d10", an incoming "d1" counts as present and
                        // the value stays "d10".
                        if (string.IsNullOrEmpty(resourceItem.DimensionId) ||cacheItem.DimensionId.Contains(resourceItem.DimensionId))
                        {
                            resourceItem.DimensionId = cacheItem.DimensionId;
                        }
                        else
                        {
                            resourceItem.DimensionId = cacheItem.DimensionId + "," + resourceItem.DimensionId;
                            IsUpdate = true;
                        }
                    }

                    // Only runs for resources already in the cache; new resources reach the insert
                    // below without starting a cover download here.
                    if (!string.IsNullOrEmpty(resourceItem.Cover))
                    {
                        // 提前下载，供列表展示
                        FrontCategoryResCache.Instance.downLoadUrl(resourceItem.Cover);
                    }

                    // On an append, the incoming object replaces the cached one so memory holds
                    // the merged lists. The row update matches on res_id and format_type, as the
                    // cache lookup does.
                    if (IsUpdate)
                    {
                        cacheAllResources.Remove(cacheItem);
                        // 添加到返回资源集合里
                        cacheAllResources.Add(resourceItem);
                        SqliteClient.SqlServer.Instance.Update<TbResource>().SetParamValue($"tag_id='{Escape(resourceItem.TagId)}', dimension_id ='{Escape(resourceItem.DimensionId)}'").Where($"res_id='{Escape(resourceItem.ResId)}' and format_type='{Escape(resourceItem.FormatType)}'").DoCommandAsync();
                        // 更新数据库
                    }

                }
                else
                {
                    // New resources join the cache at once, but their rows are written in a single
                    // batched insert after the loop.
                    cacheList.Add(resourceItem);
                    // 添加到返回资源集合里
                    cacheAllResources.Add(resourceItem);
                }
            }
            if (cacheList.Count > 0)
            {
                SqliteClient.SqlServer.Instance.Insert<TbResource>(cacheList).DoCommandAsync();
            }
        }

        public TbResource GetResource(string resId,string formatType)
        {
            // First match only; the pair is expected to be unique because CreateResources merges
            // on it.
            return cacheAllResources.Find(o => o.ResId == resId && o.FormatType == formatType);
        }

        public List<TbResource> GetResourcesByTagId(string tagId)
        {
            // Matches tagId as a substring of each resource's comma-joined TagId.
            return cacheAllResources.FindAll(o => o.TagId.Contains(tagId));
        }

        // 根据关键字搜索
        public List<TbResource> GetResoucesListByWords(string dimenionId, string tagId, string words)
        {
            // All three substring tests must pass. An empty argument matches any non-null field,
            // since Contains("") is true.
            return cacheAllResources.FindAll(o => o.DimensionId.Contains(dimenionId) && o.TagId.Contains(tagId) && o.Name.Contains(words));
        }

        // 清空当前目录背后的资源列表
        public void ClearResListByTag(string tagId)
        {
            // Exact equality on the whole TagId, in memory and in the WHERE clause: a resource
            // whose TagId is "t1,t2" survives clearing "t1".
            cacheAllResources = cacheAllResources.Where(o => o.TagId != tagId).ToList();
            SqliteClient.SqlServer.Instance.Delete<TbResource>().Where($"tag_id='{Escape(tagId)}'").DoCommandAsync();
        }

        public void ClearResListByDimension(string dimensionId)
        {
            cacheAllResources = cacheAllResources.Where(o => o.DimensionId != dimensionId).ToList();
            // Runs synchronously, unlike the tag-based clear, so the rows are gone when the method
            // returns.
            SqliteClient.SqlServer.Instance.Delete<TbResource>().Where($"dimension_id ='{Escape(dimensionId)}'").DoCommandSync();
        }

        public void ClearTagListByDimension(string dimensionId)
        {
            cacheAllTags = cacheAllTags.Where(o => o.DimensionsId != dimensionId).ToList();
            // The tag column is dimensions_id, with an s, unlike dimension_id on resources.
            SqliteClient.SqlServer.Instance.Delete<TbTag>().Where($"dimensions_id='{Escape(dimensionId)}'").DoCommandSync();
        }

        public void ClearTagListByTag(string tagId)
        {
            // Removes only the direct children of tagId; the tag itself and deeper descendants
            // stay.
            cacheAllTags = cacheAllTags.Where(o => o.ParentId != tagId).ToList();
            SqliteClient.SqlServer.Instance.Delete<TbTag>().Where($"parent_id='{Escape(tagId)}'").DoCommandAsync();
        }

        // 如果存在将该资源Item从列表中移除
        public void ClearResourceItem(string resId)
        {
            // Drops every format of the resource, since only ResId is compared.
            cacheAllResources = cacheAllResources.Where(o => o.ResId != resId).ToList();
            SqliteClient.SqlServer.Instance.Delete<TbResource>().Where($"res_id='{Escape(resId)}'").DoCommandAsync();
        }

        public TbResource GetResourceByResId(string resId)
        {
            // Ignores FormatType and returns the first cached entry with this ResId.
            return cacheAllResources.Find(o => o.ResId == resId);
        }


    }
}
