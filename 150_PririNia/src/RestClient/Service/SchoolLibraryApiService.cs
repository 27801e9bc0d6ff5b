/*
 * Unity component for the school-library endpoints declared by ISchoolLibraryApi, with a static
 * handle to itself. It inherits the business-server setup, so the server host from ResInfoConfig
 * becomes its base URL and its BestHttp backend is the business-service one. Each method forwards
 * its arguments in declared order to SendRequest and casts the result to the typed observable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Retrofit.HttpImpl;
using UnityEngine.Networking;
using Retrofit;
using Retrofit.Converter;
using Retrofit.Parameters;
using Object = UnityEngine.Object;
using PririNia.RestClient.Adapter;
using PririNia.CS;
using PririNia.RestClient.RxApi;
using PririNia.QUANONEXHttpClient;
using PririNia.RestClient.HttpEngine;
using PririNia.QUANONEXHttpClient.Bean;
using PririNia.QUANONEXHttpClient.Catagory;
using System.Collections.Concurrent;

namespace PririNia.RestClient.Service
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    public class SchoolLibraryApiService : RxBusinessServerAdapter, ISchoolLibraryApi
    {
        public static SchoolLibraryApiService Instance;

        private void Awake()
        {
            // Replaces the parent's Awake, so RxBusinessServerAdapter.Instance is not set here;
            // InitBaseUrl supplies the base setup, base URL and converter.
            Instance = this;
            InitBaseUrl();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(ISchoolLibraryApi);
        }

        //获取用户组织机构信息
        public IObservable<List<OrganizationItem>> GetUserOrganizationList()
        {
            return SendRequest<List<OrganizationItem>>() as IObservable<List<OrganizationItem>>;
        }

        //获取教育系列目录分类
        public IObservable<List<SchoolLibraryCategoriesItem>> GetSchoolLibraryCategories(string parentPath)
        {
            // The parent path picks the level of the category tree to list.
            return SendRequest<List<SchoolLibraryCategoriesItem>>(parentPath) as IObservable<List<SchoolLibraryCategoriesItem>>;
        }

        //获取学校信息
        public IObservable<SchoolItem> GetUserSchool(string userId)
        {
            return SendRequest<SchoolItem>(userId) as IObservable<SchoolItem>;
        }
        
        public IObservable<BusinessEntry<FrontCategoryResItem>> GetSchoolLibraryResList(string schoolId, string type,string page,string size,string words,string patternPath)
        {
            // Unlike the business-server paged calls, page and size are passed as strings, in the
            // order school id, type, page, size, words and pattern path.
            return SendRequest<BusinessEntry<FrontCategoryResItem>>(schoolId, type, page, size,words,patternPath) as IObservable<BusinessEntry<FrontCategoryResItem>>;
        }

    }
}
