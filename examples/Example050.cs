using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PriviZo.Common.ResourceManager;

namespace Examples
{
    // mono out/Examples.exe 050: registers an image, a file, a folder and bytes in the local asset
    // cache, finds them, adds and releases references, and shows the cached copies going at zero.
    public static class Example050
    {
        public static int Run(string[] args)
        {
            ResourceManager rm = ResourceManager.Instance;
            Directory.CreateDirectory(rm.TempDirectoryPath);
            Console.WriteLine("cache: " + rm.TempDirectoryPath);

            // The caller's inputs: a BMP picture, a text file and a folder of two files.
            string input = Path.Combine(Path.GetTempPath(), "example050");
            Directory.CreateDirectory(Path.Combine(input, "folder", "sub"));
            string bmp = Path.Combine(input, "picture.bmp");
            using (Bitmap b = new Bitmap(4, 4))
            {
                b.SetPixel(1, 1, Color.Red);
                b.Save(bmp, ImageFormat.Bmp);
            }
            string txt = Path.Combine(input, "notes.TXT");
            File.WriteAllText(txt, "notes for the lesson");
            File.WriteAllText(Path.Combine(input, "folder", "a.txt"), "a");
            File.WriteAllText(Path.Combine(input, "folder", "sub", "b.txt"), "b");

            ResourceAsset image = rm.AddImageAsset(bmp);
            ResourceAsset file = rm.AddFileAsset(txt);
            ResourceAsset folder = rm.AddDirectoryAsset(Path.Combine(input, "folder"));
            ResourceAsset memory = rm.AddMemoryAsset(new byte[] { 1, 2, 3 }, "BIN");
            foreach (ResourceAsset asset in new[] { image, file, folder, memory })
            {
                EntityAsset entity = asset as EntityAsset;
                Console.WriteLine("{0,-15} {1}  refs={2}  {3}", asset.GetType().Name, asset.UniqueId, asset.RefCount,
                    entity != null ? entity.ResPath : "(in memory)");
            }
            Console.WriteLine("folder copy holds: " + string.Join(", ", rm.GetDirecotryFiles(((EntityAsset)folder).ResPath).ConvertAll(Path.GetFileName)));
            Console.WriteLine("hash of notes: " + rm.GetFileHashCode(txt));

            // The same file again only counts another reference; it is found by id and by path.
            rm.AddFileAsset(txt);
            Console.WriteLine("file refs after a second add: " + file.RefCount);
            Console.WriteLine("found by id: " + (rm.GetResourceAsset(file.UniqueId) == file) + ", by path: " + (rm.GetResourceAssetByPath(((EntityAsset)file).ResPath) == file));

            string cachedFile = ((EntityAsset)file).ResPath;
            rm.ReduceResourceAsset(file.UniqueId);
            Console.WriteLine("after one release: refs=" + file.RefCount + " cached copy exists=" + File.Exists(cachedFile));
            rm.ReduceResourceAsset(file.UniqueId);
            Console.WriteLine("after two releases: listed=" + (rm.GetResourceAsset(file.UniqueId) != null) + " cached copy exists=" + File.Exists(cachedFile));
            foreach (ResourceAsset asset in new[] { image, folder, memory })
            {
                rm.ReduceResourceAsset(asset.UniqueId);
            }
            Console.WriteLine("image copy exists=" + File.Exists(((EntityAsset)image).ResPath) + " folder copy exists=" + Directory.Exists(((EntityAsset)folder).ResPath));
            return 0;
        }
    }
}
