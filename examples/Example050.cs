/*
 * Registers images, files, folders and in-memory byte blobs with the resource manager's cache and
 * prints each asset's type, id, reference count and cached path. It checks that the asset can be
 * found again by id and by path. Every asset then gets one release, and the output shows whether
 * it is still listed and whether its cached copy still exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PriviZo.Common.ResourceManager;

namespace Examples
{
    // mono out/Examples.exe 050 PATH... [bytes:EXT:TEXT]...: registers each image (.bmp .png .jpg .jpeg .gif .wmf),
    // file, folder and the bytes of TEXT in the local asset cache, finds them, adds and releases references,
    // and shows the cached copies going at zero.
    public static class Example050
    {
        static readonly string[] imageExtensions = { ".bmp", ".png", ".jpg", ".jpeg", ".gif", ".wmf" };

        public static int Run(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: 050 PATH... [bytes:EXT:TEXT]...");
                return 2;
            }
            ResourceManager rm = ResourceManager.Instance;
            // The cache directory is created up front so that adding assets can write copies into
            // it.
            Directory.CreateDirectory(rm.TempDirectoryPath);
            Console.WriteLine("cache: " + rm.TempDirectoryPath);

            var assets = new List<ResourceAsset>();
            foreach (string arg in args)
            {
                ResourceAsset asset;
                // The argument is split into at most three parts so the text may contain colons.
                // "bytes:txt" with no text registers an empty byte array.
                if (arg.StartsWith("bytes:"))
                {
                    string[] parts = arg.Split(new[] { ':' }, 3);
                    asset = rm.AddMemoryAsset(Encoding.UTF8.GetBytes(parts.Length > 2 ? parts[2] : ""), parts[1]);
                }
                else if (Directory.Exists(arg)) asset = rm.AddDirectoryAsset(Path.GetFullPath(arg));
                else if (imageExtensions.Contains(Path.GetExtension(arg).ToLowerInvariant())) asset = rm.AddImageAsset(Path.GetFullPath(arg));
                else asset = rm.AddFileAsset(Path.GetFullPath(arg));
                // An add that returns null is reported as refused and left out of the release
                // pass.
                if (asset == null)
                {
                    Console.WriteLine("{0}: refused", arg);
                    continue;
                }
                // Memory assets are not EntityAssets, so they have no cached path, hash or path
                // lookup.
                EntityAsset entity = asset as EntityAsset;
                Console.WriteLine("{0,-15} {1}  refs={2}  {3}", asset.GetType().Name, asset.UniqueId, asset.RefCount,
                    entity != null ? entity.ResPath : "(in memory)");
                if (asset is DirectoryAsset)
                    Console.WriteLine("  folder copy holds: " + string.Join(", ", rm.GetDirecotryFiles(entity.ResPath).ConvertAll(Path.GetFileName)));
                else if (entity != null)
                    Console.WriteLine("  hash: " + rm.GetFileHashCode(entity.ResPath));
                // Both lookups compare references, so they print True only when the same asset
                // object comes back.
                Console.WriteLine("  found by id: " + (rm.GetResourceAsset(asset.UniqueId) == asset)
                    + (entity != null ? ", by path: " + (rm.GetResourceAssetByPath(entity.ResPath) == asset) : ""));
                assets.Add(asset);
            }

            // Release one reference each; an asset named twice is still listed until its last release.
            foreach (ResourceAsset asset in assets)
            {
                EntityAsset entity = asset as EntityAsset;
                // Each add is matched by exactly one release, so an argument given twice is added
                // twice and released twice.
                rm.ReduceResourceAsset(asset.UniqueId);
                Console.WriteLine("released {0}: refs={1} listed={2}{3}", asset.UniqueId, asset.RefCount,
                    rm.GetResourceAsset(asset.UniqueId) != null,
                    entity != null ? " cached copy exists=" + (File.Exists(entity.ResPath) || Directory.Exists(entity.ResPath)) : "");
            }
            return 0;
        }
    }
}
