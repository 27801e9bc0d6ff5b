/*
 * Maps each Category to a fixed text code, filled once in the constructor: Source gives
 * "SOURCE_FILE", while None and AssetBundle give empty text. The class is marked as a singleton
 * registration.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;

namespace NAssetsDatabase
{
    [Register(Singleton = true)]
    internal class AssetCategory : IAssetCategory
    {
        private readonly Dictionary<Category, string> _dictCategories;

        public List<Category> Categories => _dictCategories.Keys.ToList();
        
        public string ToNdrCategory(Category category)
        {
            // On a miss, TryGetValue overwrites the "" with null, so a Category missing from the
            // table returns null rather than empty text.
            string ext = "";
            _dictCategories.TryGetValue(category, out ext);
            return ext;
        }

        public AssetCategory()
        {
            var dict = new Dictionary<Category, string>();
            dict.Add(Category.None, "");
            dict.Add(Category.Source, "SOURCE_FILE");
            dict.Add(Category.AssetBundle, "");
            _dictCategories = dict;
        }
    }
}
