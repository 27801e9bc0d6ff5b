/*
 * Implements the theme package API interface, covering package folders (create, rename, delete,
 * list, pin, change icon) and the resources inside them. Each method forwards its arguments, in
 * declared order, to the inherited SendRequest and returns the typed observable it yields. Most
 * write calls return a plain string response. Awake stores the instance in a static field before
 * running the base setup.
 */
using System.Collections.Generic;
using ResClassify.Api;
using static ResClassify.ThemePackBean;
using Retrofit.Parameters;
using UniRx;
using UnityEngine;

namespace ResClassify.Scripts.Service {
    public class ThemeApiService : ResClassifyBaseService<IThemeApi>, IThemeApi
    {
    
        /// <summary>
        /// Static handle that each Awake overwrites; it is null before any instance has woken.
        /// </summary>
        public static ThemeApiService Instance;
        
        void Awake () {
            // Assigned before base.Awake, so the handle is already set while the base setup runs.
            Instance = this;
            
            base.Awake();
        }
    
        // 主题资源包创建目录
        public IObservable<ThemePackNodeInfo> CreateThemePackNode([Body] ThemePackCreateRequest request) {
            return SendRequest<ThemePackNodeInfo>(request);
        }
    
        // 主题资源包重命名
        public IObservable<string> RenameThemePackNode([Path ("theme_package_id")] string themePackNodeId, [Body] ThemePackCreateRequest request) {
            // Rename uses the same request type as create, with the package id added as a path
            // segment.
            return SendRequest<string>(themePackNodeId,request);
        }
    
        // 主题资源包删除目录
        public IObservable<string> DelThemePackNode([Path ("theme_package_id")] string themePackNodeId) {
            return SendRequest<string>(themePackNodeId);
        }
    
        // 获取主题资源包列表
        public IObservable<List<ThemePackNodeInfo>> GetThemePackNodeList () {
            return SendRequest<List<ThemePackNodeInfo>>();
        }
    
        // 主题资源包置顶 
        public IObservable<string> StickThemePackNode([Path ("theme_package_id")] string themePackNodeId, [Body] ThemePackStickRequest request) {
            // Takes the package id as a path segment plus a body that carries the pin request.
            return SendRequest<string>(themePackNodeId,request);
        }
    
        // 添加资源到主题包      
        public IObservable<string> AddThemePackResources([Body] ThemePackAddResRequest request) {
            return SendRequest<string>(request);
        }
        // 加入集体备课      
        public IObservable<string> CollectThemePackResources([Body] ThemePackCollectResRequest request) {
            return SendRequest<string>(request);
        }
    
        // 删除主题包里的资源
        public IObservable<string> DelThemePackResources([Path ("theme_package_id")] string themePackNodeId, [Path ("resource_id")] string resId) {
            // Two path segments, the package id and then the resource id; swapping them would
            // change which values fill which segments.
            return SendRequest<string>(themePackNodeId,resId);
        }
    
        // 获取主题包资源列表
        public IObservable<BaseEntry<ThemePackResListResponse>> GetThemePackResList(
            [Path ("theme_package_id")] string themePackNodeId, 
            [Query ("words")] string words, 
            [Query ("page")] long page, 
            [Query ("size")] long size, 
            [Query ("sorts")] string sort
            ) {
            // One path value followed by four query values: words, page, size and sorts.
            return SendRequest<BaseEntry<ThemePackResListResponse>>(themePackNodeId,words,page,size,sort);
        }
    
        // 更换图标
        public IObservable<string> ChangeThemePackIcon([Body] ThemePackChangeIconRequest request) {
            return SendRequest<string>(request);
        }
    
        // 判断资源是否加入主题
        public IObservable<List<ThemePackCheckResResponse>> ThemeResCheckAdded([Path ("theme_package_id")] string themePackNodeId, [Body] ThemePackCheckResRequest request) {
            // Returns one check entry per response item, for the resources described in the
            // request body.
            return SendRequest<List<ThemePackCheckResResponse>>(themePackNodeId,request);
        }
    
        // 获取主题目录所有资源信息
        public IObservable<List<string>> ThemeResGetAllResInfo([Path ("theme_package_id")] string themePackNodeId) {
            return SendRequest<List<string>>(themePackNodeId);
        }
        
        
    }
}
