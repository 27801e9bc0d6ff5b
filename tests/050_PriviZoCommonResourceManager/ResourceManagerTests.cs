/*
 * Tests the ResourceManager singleton. Registering an image, file, folder or byte array copies it
 * into a temporary cache folder under an id built from a content hash, with a reference count
 * starting at one. Releasing the last reference deletes the copy and forgets the id. Each test
 * gets its own unique folder as the cache parent, and Dispose deletes it recursively.
 * Registrations live in the singleton across tests, so files are given the folder path in their
 * text, which makes their content, and so their hash-based ids, differ from every other test's.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PriviZo.Common.ResourceManager;
using Xunit;

namespace Tests.PriviZoCommonResourceManager
{
    public class ResourceManagerTests : IDisposable
    {
        private readonly ResourceManager rm = ResourceManager.Instance;
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a fresh random folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rm050_" + Guid.NewGuid().ToString("N"));

        public ResourceManagerTests()
        {
            rm.TempDirectoryPath = Path.Combine(dir, "temp");
            Directory.CreateDirectory(rm.TempDirectoryPath);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void RegisterImageFileFolderAndBytesMakesCachedAssets()
        {
            string bmp = Path.Combine(dir, "pic.BMP");
            using (Bitmap b = new Bitmap(2, 2)) b.Save(bmp, ImageFormat.Bmp);
            var image = (EntityAsset)rm.AddImageAsset(bmp);
            var file = (EntityAsset)rm.AddFileAsset(Write("doc.TXT", "file " + dir));
            Write("src/a.txt", "a"); Write("src/sub/b.txt", "b");
            var folder = (EntityAsset)rm.AddDirectoryAsset(Path.Combine(dir, "src"));
            var memory = (MemoryAsset)rm.AddMemoryAsset(Guid.NewGuid().ToByteArray(), "Bin");

            // A BMP is stored as PNG under the PNG's hash; other ids are hash + lowercased extension.
            Assert.IsType<TextureAsset>(image);
            // The BMP is converted to PNG, and the id is the hash of the PNG copy with a lowercase
            // ".png".
            Assert.Equal(rm.GetFileHashCode(image.ResPath) + ".png", image.UniqueId);
            using (Image png = Image.FromFile(image.ResPath)) Assert.Equal(ImageFormat.Png.Guid, png.RawFormat.Guid);
            Assert.Equal(rm.GetFileHashCode(file.ResPath) + ".txt", file.UniqueId);
            // The cached copy's file name is the asset's id, inside the temporary folder.
            Assert.Equal(Path.Combine(rm.TempDirectoryPath, file.UniqueId), file.ResPath);
            // The folder's copy keeps its nested file, since the listing here is recursive by
            // default.
            Assert.Equal(new[] { "a.txt", "b.txt" }, rm.GetDirecotryFiles(folder.ResPath).Select(Path.GetFileName).OrderBy(n => n));
            Assert.EndsWith(".bin", memory.UniqueId);
            Assert.All(new ResourceAsset[] { image, file, folder, memory }, a => Assert.Equal(1, a.RefCount));
        }

        [Fact]
        public void ReleasingTheLastReferenceDeletesTheCachedCopy()
        {
            string src = Write("keep.txt", "counted " + dir);
            var file = (EntityAsset)rm.AddFileAsset(src);
            // Adding the same source path again returns the existing asset and adds a reference;
            // adding by id adds one more, which makes 3.
            Assert.Same(file, rm.AddFileAsset(src));
            rm.AddResourceAsset(file.UniqueId);
            Assert.Equal(3, file.RefCount);

            rm.ReduceResourceAsset(file.UniqueId);
            rm.ReduceResourceAsset(file.UniqueId);
            // Two releases bring the count from 3 to 1, so the copy and the registration both
            // remain.
            Assert.True(File.Exists(file.ResPath));
            Assert.Same(file, rm.GetResourceAsset(file.UniqueId));

            rm.ReduceResourceAsset(file.UniqueId);
            // The last release deletes the cached copy and unregisters the id, but leaves the
            // source file in place.
            Assert.False(File.Exists(file.ResPath));
            Assert.Null(rm.GetResourceAsset(file.UniqueId));
            Assert.True(File.Exists(src));
            // Releasing an id that is no longer registered leaves the old object's count at 0
            // rather than below it.
            rm.ReduceResourceAsset(file.UniqueId);
            Assert.Equal(0, file.RefCount);
        }

        [Fact]
        public void ReleasingAFolderDeletesItsWholeCopy()
        {
            Write("tree/x.txt", "x"); Write("tree/deep/y.txt", dir);
            var folder = (EntityAsset)rm.AddDirectoryAsset(Path.Combine(dir, "tree"));
            // The single reference is released, so the whole copied tree is deleted while the
            // source tree stays.
            rm.ReduceResourceAsset(folder.UniqueId);
            Assert.False(Directory.Exists(folder.ResPath));
            Assert.True(File.Exists(Path.Combine(dir, "tree", "deep", "y.txt")));
        }

        [Fact]
        public void AssetsAreFoundByIdAndByCachedPath()
        {
            var file = (EntityAsset)rm.AddFileAsset(Write("find.txt", "find " + dir), "forced-id");
            Assert.Equal("forced-id", file.UniqueId);
            Assert.Same(file, rm.GetResourceAsset("forced-id"));
            // A given id replaces the hash id and also names the cached file, so the asset is
            // found by that path; the source path is not a cached path.
            Assert.Same(file, rm.GetResourceAssetByPath(Path.Combine(rm.TempDirectoryPath, "forced-id")));
            Assert.Null(rm.GetResourceAssetByPath(Path.Combine(dir, "find.txt")));
            // Releases the only reference, so the forced id does not stay registered in the
            // singleton.
            rm.ReduceResourceAsset("forced-id");
        }

        [Fact]
        public void ConvertHashAndListWorkOnFilesAndBytes()
        {
            string bmp = Path.Combine(dir, "c.bmp");
            using (Bitmap b = new Bitmap(3, 2)) b.Save(bmp, ImageFormat.Bmp);
            string jpg = Path.Combine(dir, "c.jpg");
            Assert.True(rm.ConvertImageExtension(bmp, jpg, ".jpg"));
            using (Image img = Image.FromFile(jpg)) Assert.Equal(ImageFormat.Jpeg.Guid, img.RawFormat.Guid);
            // A missing source gives false instead of a file.
            Assert.False(rm.ConvertImageExtension(Path.Combine(dir, "none.bmp"), jpg, ".png"));
            using (var ms = new MemoryStream(rm.ConvertImageExtension(File.ReadAllBytes(bmp), ".png")))
            using (Image img = Image.FromStream(ms)) Assert.Equal(ImageFormat.Png.Guid, img.RawFormat.Guid);

            string a = Write("h/a.txt", "same"), b2 = Write("h/sub/b.txt", "same");
            // The hash depends only on the content: two files with the same text in different
            // folders hash alike, and a file hashes like its bytes.
            Assert.Equal(rm.GetFileHashCode(a), rm.GetFileHashCode(b2));
            Assert.Equal(rm.GetBytesHashCode(File.ReadAllBytes(a)), rm.GetFileHashCode(a));
            // false limits the listing to the top folder; the default also lists subfolders.
            Assert.Single(rm.GetDirecotryFiles(Path.Combine(dir, "h"), false));
            Assert.Equal(2, rm.GetDirecotryFiles(Path.Combine(dir, "h")).Count);
        }
    }
}
