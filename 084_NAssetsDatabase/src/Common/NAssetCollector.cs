/*
 * Lists the identifiers currently cached in the shared asset database, skipping entries whose
 * asset is null or has an empty Identifier. It reads the database's live dictionary once per call.
 */
using System.Collections.Generic;
using Autofac;
using NAssetsDatabase.NAssets;

namespace NAssetsDatabase.Common
{
    [Register(Singleton = true)]
    class NAssetCollector : INAssetCollector
    {
        private readonly IAssetDatabase _database;

        public NAssetCollector()
        {
            _database = NAssetDependencyInjection.Resove<IAssetDatabase>();
        }

        public List<string> Collect()
        {
            List<string> buildins = new List<string>();
            using (var ns = _database.Datas.GetEnumerator())
            {
                while (ns.MoveNext())
                {
                    // The ?. operator turns a null asset into a null identifier, so null entries
                    // are skipped along with empty ones.
                    if (string.IsNullOrEmpty(ns.Current.Value?.Identifier))
                        continue;

                    buildins.Add(ns.Current.Key);
                }
            }

            return buildins;
        }
    }
}
