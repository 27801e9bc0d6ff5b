/*
 * Converts between the course front-category items that callers use (FrontCategoryItem and
 * FrontCategoryResItem) and the TbDimension, TbTag and TbResource rows held by
 * FrontCategoryCacheMgr, and sends every write, lookup and clear to that manager's singleton. The
 * write methods build a list of rows from the caller's items, put stringEmpty (and, for resources,
 * timeEmpty) in place of null fields, and hand the whole list over in one call. The read methods
 * fetch rows by dimension, tag, parent, keyword or resource id and map them back through the two
 * private GetTagItem overloads. The clear methods pass their key straight to the manager and do no
 * checks of their own.
 */
using System;
using System.Collections.Generic;
using ResClassify;
using ResTable;

namespace ResCache
{
    /// <summary>
    /// 课程前台分类数据的缓存
    /// </summary>
    public class FrontCategoryCache
    {
        /// <summary>
        /// Created lazily on the first read of Instance. Every public method runs on this one
        /// object, but the stored rows live in FrontCategoryCacheMgr, not here.
        /// </summary>
        private static FrontCategoryCache instance = null;

        /// <summary>
        /// Put in place of null string fields when tag and resource rows are built.
        /// </summary>
        private string stringEmpty = "";
        /// <summary>
        /// Evaluated once, when the singleton is constructed. Every resource that lacks a create or
        /// update time therefore gets that same construction moment, not the time it was cached.
        /// </summary>
        private DateTime timeEmpty = DateTime.Now;

        public static FrontCategoryCache Instance 
        {
            get 
            {
                // The first read creates the instance, and later reads return that same object.
                if (instance == null)
                {
                    instance = new FrontCategoryCache();
                }

                return instance; 
            }
        }

        /// <summary>
        /// 缓存维度数据
        /// </summary>
        /// <param name="dimensionId"></param>
        public void CreateDimension(string dimensionId)
        {
            // Null or empty ids return early, so nothing is cached for them.
            if (string.IsNullOrEmpty(dimensionId))
            {
                return;
            }

            // Area and language are read from ResInfoConfig at call time, so the dimension is
            // stored under the current configuration.
            FrontCategoryCacheMgr.Instance.CreateDimension(dimensionId, ResInfoConfig.Instance.GetArea(), ResInfoConfig.Instance.GetLanguage());
        }

        /// <summary>
        /// 缓存维度数据
        /// </summary>
        /// <param name="dimensionIds"></param>
        public void CreateDimensions(List<string> dimensionIds)
        {
            // Rows are collected first and then passed to the manager in a single CreateDimensions
            // call.
            List<TbDimension> dimensions = new List<TbDimension>();

            // Read once before the loop, so every dimension in this batch gets the same area and
            // language.
            string area = ResInfoConfig.Instance.GetArea();
            string language = ResInfoConfig.Instance.GetLanguage();

            // Null or empty ids are skipped. For example, for the ids "a", "" and null, only one
            // row is built.
            foreach (string id in dimensionIds)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    TbDimension d = new TbDimension();
                    d.DimensionId = id;
                    d.Area = area;
                    d.Language = language;
                    dimensions.Add(d);
                }
            }

            FrontCategoryCacheMgr.Instance.CreateDimensions(dimensions);
        }

        /// <summary>
        /// [课程前端分类接口]缓存数据
        /// </summary>
        /// <param name="tagList"></param>
        public void CreateTagList(List<FrontCategoryItem> tagList)
        {
            // A null list caches nothing. Otherwise null entries are skipped, and each remaining
            // item becomes one TbTag.
            if (tagList != null)
            {
                List<TbTag> tagtbList = new List<TbTag>();
                for (int i = 0; i < tagList.Count; i++)
                {
                    FrontCategoryItem tagItem = tagList[i];
                    if (tagItem != null)
                    {
                        TbTag tbTag = new TbTag();
                        // Each null field is replaced by stringEmpty, so the stored rows hold no
                        // null strings. The item's iconUrl is stored as Cover.
                        tbTag.TagId         = (tagItem.id == null) ? stringEmpty : tagItem.id;
                        tbTag.DimensionsId  = (tagItem.dimensionId == null) ? stringEmpty : tagItem.dimensionId;
                        tbTag.Name          = (tagItem.name == null) ? stringEmpty : tagItem.name;
                        tbTag.Description   = (tagItem.description == null) ? stringEmpty : tagItem.description;
                        tbTag.Cover         = (tagItem.iconUrl == null) ? stringEmpty : tagItem.iconUrl;
                        tbTag.ParentId      = (tagItem.parentId == null) ? stringEmpty : tagItem.parentId;
                        tagtbList.Add(tbTag);
                    }
                }

                // Called even when every entry was null, in which case the manager receives an
                // empty list.
                FrontCategoryCacheMgr.Instance.CreateTags(tagtbList);
            }
        }
      
        /// <summary>
        /// [课程资源包接口] 缓存数据
        /// </summary>
        /// <param name="resList"></param>
        public void CreateResourceList(List<FrontCategoryResItem> resList, string tagId, string dimensionId)
        {
            // A null list caches nothing. Otherwise null entries are skipped, and each remaining
            // item becomes one TbResource.
            if (resList != null)
            {
                List<TbResource> resTbList = new List<TbResource>();
                for (int i = 0; i < resList.Count; i++)
                {
                    FrontCategoryResItem resItem = resList[i];
                    if (resItem != null)
                    {
                        // tagId is the same for the whole call, so a null or empty tagId skips
                        // every item and CreateResources receives an empty list.
                        if (string.IsNullOrEmpty(tagId))
                        {
                            continue;
                        }
                        //避免空字符串查询不到的情况
                        resItem.id = (resItem.id == null) ? stringEmpty : resItem.id;
                        // The caller's own items are changed here. After the call, their null
                        // fields read as stringEmpty or timeEmpty.
                        resItem.name = (resItem.name == null) ? stringEmpty : resItem.name;
                        resItem.formatType = (resItem.formatType == null) ? stringEmpty : resItem.formatType;
                        resItem.programType = (resItem.programType == null) ? stringEmpty : resItem.programType;
                        resItem.cover = (resItem.cover == null) ? stringEmpty : resItem.cover;
                        resItem.description = (resItem.description == null) ? stringEmpty : resItem.description;
                        resItem.author = (resItem.author == null) ? stringEmpty : resItem.author;
                        resItem.createTime = (resItem.createTime == null) ? timeEmpty : resItem.createTime;
                        resItem.updateTime = (resItem.updateTime == null) ? timeEmpty : resItem.updateTime;

                        // dimensionId and tagId come from the parameters, not from the item, so
                        // every row in the batch is filed under the same tag and dimension.
                        // dimensionId is stored exactly as given, even when it is null.
                        TbResource resTb = new TbResource();
                        resTb.ResId         = resItem.id;
                        resTb.DimensionId   = dimensionId;
                        resTb.TagId         = tagId;
                        resTb.Name          = resItem.name;
                        resTb.FormatType    = resItem.formatType;
                        resTb.ProgramType   = resItem.programType;
                        resTb.Cover         = resItem.cover;
                        resTb.Description   = resItem.description;
                        resTb.UpdateTime    = resItem.updateTime;
                        resTb.CreateTime    = resItem.createTime;
                        resTb.Author        = resItem.author;
                        resTbList.Add(resTb);
                    }
                }

                // All rows built in this call are sent to the manager in one batch.
                FrontCategoryCacheMgr.Instance.CreateResources(resTbList);
            }
        }

        /// <summary>
        /// 获取标签列表数据（根据维度查询）
        /// </summary>
        /// <returns></returns>
        public List<FrontCategoryItem> GetTagbyDimension(string dimensionId)
        {
            // Each row is mapped by the TbTag overload of GetTagItem, which returns null for a
            // null row.
            List<TbTag> tagList = FrontCategoryCacheMgr.Instance.GetTagsByDimensionId(dimensionId);
            List<FrontCategoryItem> itemList = new List<FrontCategoryItem>();
            if (tagList != null && tagList.Count > 0)
            {
                for (int i = 0; i < tagList.Count; i++)
                {
                    itemList.Add(GetTagItem(tagList[i]));
                }

                if (itemList.Count > 0)
                {
                    return itemList;
                }
            }

            // Returns null rather than an empty list when the manager finds nothing, so callers
            // must check for null.
            return null;
        }
        

        /// <summary>
        /// 获取标签列表数据（根据维度和标签id查询）
        /// </summary>
        /// <returns></returns>
        public List<FrontCategoryItem> GetTagByDimensionAndTagId(string dimensionId, string tagId)
        {
            // Unlike GetTagbyDimension and GetTagbyParentId, this method returns an empty list,
            // not null, when no tag matches.
            List<TbTag> tagList = FrontCategoryCacheMgr.Instance.GetTagsByDimensionIdAndTagId(dimensionId, tagId);
            List<FrontCategoryItem> itemList = new List<FrontCategoryItem>();
            if (tagList != null && tagList.Count > 0)
            {
                for (int i = 0; i < tagList.Count; i++)
                {
                    itemList.Add(GetTagItem(tagList[i]));
                }
            }

            return itemList;
        }

        /// <summary>
        /// 获取标签列表数据
        /// </summary>
        /// <returns></returns>
        public List<FrontCategoryItem> GetTagbyParentId(string parentId)
        {
            // Keyed on a parent tag id. Like GetTagbyDimension, it returns null when there are no
            // rows.
            List<TbTag> tagList = FrontCategoryCacheMgr.Instance.GetTagsByParentId(parentId);
            List<FrontCategoryItem> itemList = new List<FrontCategoryItem>();
            if (tagList != null && tagList.Count > 0)
            {
                for (int i = 0; i < tagList.Count; i++)
                {
                    itemList.Add(GetTagItem(tagList[i]));
                }
                if (itemList.Count > 0)
                {
                    return itemList;
                }
            }

            return null;
        }

        /// <summary>
        /// 获取资源列表数据
        /// </summary>
        /// <returns></returns>
        public List<FrontCategoryResItem> GetResListbyTag(string tagId)
        {
            // Returns null when the manager yields null or an empty list. Otherwise each row is
            // mapped by the TbResource overload of GetTagItem.
            List<TbResource> resTblist = FrontCategoryCacheMgr.Instance.GetResourcesByTagId(tagId);
            if (resTblist != null && resTblist.Count > 0)
            {
                List<FrontCategoryResItem> resList = new List<FrontCategoryResItem>();
                for (int i = 0; i < resTblist.Count; i++)
                {
                    resList.Add(GetTagItem(resTblist[i]));
                }
                return resList;
            }
            else
            { return null; }
        }

        /// <summary>
        /// 获取资源列表(通过关键词模糊查找)
        /// </summary>
        /// <returns></returns>
        public List<FrontCategoryResItem> GetResListByKeyWord(string dimenionId, string tagId, string word)
        {
            // The dimension id, tag id and word are passed unchanged to the manager's keyword
            // search. This method only maps the rows it gets back and returns null when there is
            // no match.
            List<TbResource> resTblist = FrontCategoryCacheMgr.Instance.GetResoucesListByWords(dimenionId, tagId,word);
            if (resTblist != null && resTblist.Count > 0)
            {
                List<FrontCategoryResItem> resList = new List<FrontCategoryResItem>();
                for (int i = 0; i < resTblist.Count; i++)
                {
                    resList.Add(GetTagItem(resTblist[i]));
                }
                return resList;
            }
            else
            { return null; }
        }

        /// <summary>
        /// Copies a tag row back into a FrontCategoryItem. TagId becomes id, DimensionsId becomes
        /// dimensionId and Cover becomes iconUrl. A null row gives null.
        /// </summary>
        private FrontCategoryItem GetTagItem(TbTag tab)
        {
            FrontCategoryItem item = new FrontCategoryItem();
            if (tab != null)
            {
                item.id             = tab.TagId;
                item.dimensionId    = tab.DimensionsId;
                item.name           = tab.Name;                
                item.iconUrl        = tab.Cover;
                item.parentId       = tab.ParentId;
                item.description    = tab.Description;                
                return item;
            }
            else
                return null;
           
        }

        /// <summary>
        /// Copies a resource row back into a FrontCategoryResItem. The row's DimensionId and TagId
        /// are not copied back. A null row gives null.
        /// </summary>
        private FrontCategoryResItem GetTagItem(TbResource res)
        {
            FrontCategoryResItem item = new FrontCategoryResItem();
            if (res != null)
            {
                item.id         = res.ResId;
                item.formatType = res.FormatType;
                item.name       = res.Name;
                item.cover      = res.Cover;
                item.programType = res.ProgramType;
                item.description = res.Description;
                item.createTime = res.CreateTime;
                item.updateTime = res.UpdateTime;
                item.author     = res.Author;
                return item;
            }
            else
                return null;            
        }

        /// <summary>
        /// 根据id获取资源包相关数据
        /// </summary>
        /// <param name="resId"></param>
        /// <returns></returns>
        public FrontCategoryResItem GetResourceByResId(string resId)
        {
            // The final result is whatever GetTagItem returns for the row, so a resId that the
            // manager cannot find gives null.
            FrontCategoryResItem resItem = new FrontCategoryResItem();
            TbResource resTb = FrontCategoryCacheMgr.Instance.GetResourceByResId(resId);
                resItem =GetTagItem(resTb);

            if (resItem != null)
            {
                return resItem;
            }
            else
            { return null; }
        }

        /// <summary>
        /// 清空针对指定一个资源包的缓存
        /// </summary>
        public void ClearResourceItem(string resId)
        {
            // The id is passed to the manager without any check. How null or unknown ids are
            // handled depends on the manager.
            FrontCategoryCacheMgr.Instance.ClearResourceItem(resId);
        }

        /// <summary>
        /// 清空指定标签下的资源列表
        /// </summary>
        /// <param name="tagId"></param>
        public void ClearResListByTag(string tagId)
        {
            // Forwards the tag id as given. This class holds no cached rows of its own, so there
            // is nothing to reset here.
            FrontCategoryCacheMgr.Instance.ClearResListByTag(tagId);
        }

        /// <summary>
        /// 清空指定维度下的资源列表
        /// </summary>
        /// <param name="dimension_id"></param>
        public void ClearResListByDimension(string dimension_id)
        {
            // Forwards the dimension id as given. Only the manager's stored resource rows are
            // affected.
            FrontCategoryCacheMgr.Instance.ClearResListByDimension(dimension_id);
        }

        /// <summary>
        /// 清空指定维度下的标签列表
        /// </summary>
        /// <param name="dimensionId"></param>
        public void ClearTagListByDimension(string dimensionId)
        {
            // Forwards the dimension id as given, for clearing the manager's tag rows under that
            // dimension.
            FrontCategoryCacheMgr.Instance.ClearTagListByDimension(dimensionId);
        }

        /// <summary>
        /// 清空指定标签
        /// </summary>
        /// <param name="tagId"></param>
        public void ClearTagListByTag(string tagId)
        {
            // Forwards the tag id as given, for clearing that tag in the manager.
            FrontCategoryCacheMgr.Instance.ClearTagListByTag(tagId);
        }

        /// <summary>
        /// 清空所有课程资源包前端分类数据数据
        /// </summary>
        public void ClearAllFrontCategory()
        {
            // Calls the manager's Clear, which is the only step needed because the singleton holds
            // just the two substitution fields.
            FrontCategoryCacheMgr.Instance.Clear();
        }
    }
}
