/*
 * Recursive, depth-first directory walks. In each directory, Traverse reports the files whose
 * names end in ".metax" before it descends into subdirectories, and TraverseClear deletes every
 * file in the tree while leaving the directories in place.
 */
using System;
using System.IO;

namespace NAssetsDatabase.Helper
{
    public static class DirectoryTraverse
    {
        public static void Traverse(DirectoryInfo di, Action<FileInfo> hitTarget)
        {
            var fileinfos = di.GetFiles();
            foreach (var f in fileinfos)
            {
                // The comparison is case-sensitive, so a name ending in ".METAX" is not reported.
                if (f.Name.EndsWith(".metax"))
                    hitTarget?.Invoke(f);
            }

            var dirinfos = di.GetDirectories();
            foreach (var d in dirinfos)
            {
                Traverse(d, hitTarget);
            }
        }

        /// <summary>
        /// Only files are deleted; the directory tree itself remains and is left empty.
        /// </summary>
        public static void TraverseClear(DirectoryInfo di)
        {
            var fileinfos = di.GetFiles();
            foreach (var f in fileinfos)
            {
                f.Delete();
            }

            var dirinfos = di.GetDirectories();
            foreach (var d in dirinfos)
            {
                TraverseClear(d);
            }
        }
    }
}
