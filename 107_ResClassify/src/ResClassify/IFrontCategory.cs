/*
 * Declares the observable queries for front categories: tag dimensions by area or project,
 * category trees filtered by a filter object, paged resource listings and single-resource details.
 */
using System.Collections.Generic;
using ResClassify;
using UniRx;
using UnityEngine;

namespace ResClassify
{
    public interface IFrontCategory
    {
        IObservable<List<FrontCategoryTagItem>> GetTagDimensionByArea();
        IObservable<List<FrontCategoryTagItem>> GetTagDimensionByProject();
        IObservable<List<FrontCategoryItem>> GetFrontCategory(FrontCategoryFliter fliter);
        IObservable<BaseEntry<FrontCategoryResItem>> GetFrontCategoryList(FrontCategoryResFliter request);
        IObservable<FrontCategoryResItem> GetFrontCategoryResInfo(string resId);
    }

    /// <summary>
    /// Normal is the first member, so it is the value a field of this type holds before any
    /// assignment.
    /// </summary>
    public enum CategoryNodeMode
    {
        Normal,
        Del,
        Edit
    }

}
