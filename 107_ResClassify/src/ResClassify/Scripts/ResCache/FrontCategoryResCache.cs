/*
 * Keeps a public list of logo URLs, adding each non-empty URL at most once; other code can read or
 * change the list directly.
 */
using System;
using System.Collections.Generic;
using ResClassify.Scripts;
using UnityEngine;

namespace ResClassify.Scripts.ResCache{
    public class FrontCategoryResCache : ISingleton<FrontCategoryResCache>{

        public List<string> logoUrls = new List<string>();

        public void AddUrl(string url){
            // Null, empty and already-stored URLs are dropped silently; Contains scans the whole
            // list on every add.
            if(!string.IsNullOrEmpty(url) && !logoUrls.Contains(url)){
                logoUrls.Add(url);
            }
        }

        public void downLoadUrl(string url){
        }

        public void ResLoadByResUrl(string url, Action<object> callBack){
        }
    }
}
