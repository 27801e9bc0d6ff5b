/*
 * Workers that fetch a character's material and text resources and store what they read in the
 * owner's cache. The material worker loads the bundle through the resource manager and keeps its
 * first material. The two text workers use TextResource to fetch a file and split it into lines of
 * numbers. Each worker reports a failure through FinishedDel with a message and stops there. On
 * success it stores OutputData in the cache and then calls FinishFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using HDAvartarModule;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>Fetches a material resource (a bundle holding the material) into the owner's cache (MatsReses).</summary>
    public class MatLoaderWorker : ResLoaderWorkerBase<LoaderWorkerInfo, MatResultInfo>
    {
        public override LoadResType LoaderType { get { return LoadResType.Mat; } }

        public MatLoaderWorker() : base() { }

        public MatLoaderWorker(LoaderWorkerInfo info, CharacterBase owner, Action<string> finished) : base(info, owner, finished) { }

        public override void LoadResinfo()
        {
            // The owner's style and LOD level pick the variant, both for the download and for the
            // asset load below.
            HDModuleHandle.ResMgr.LoadResByGuid(InputData.Resid, Owner.CharacterStyle, Owner.CharacterLodLevel, r =>
            {
                if (!string.IsNullOrEmpty(r.error))
                {
                    FinishedDel(string.Format("download mat: {0} failed, error: {1}", InputData.Resid.GetidInfoforPrint(), r.error));
                    return;
                }
                ResourceFactory.LoadAsset(InputData.Resid, (id, style, lod, objs) =>
                {
                    // Only the first material in the bundle is used; other objects are ignored.
                    var mat = (objs ?? new object[0]).OfType<Material>().FirstOrDefault();
                    if (mat == null)
                    {
                        FinishedDel(string.Format("load mat: {0} failed, no material", InputData.Resid.GetidInfoforPrint()));
                        return;
                    }
                    OutputData = new MatResultInfo { Resid = InputData.Resid, Matinfo = new MatInstInfo(mat.name, mat) };
                    FinishFile();
                }, HDModuleHandle.IsLoadResChe, Owner.CharacterStyle, Owner.CharacterLodLevel);
            });
        }

        /// <summary>
        /// The cache is updated before base.FinishFile, so anything the base notifies already finds
        /// the material stored.
        /// </summary>
        protected override void FinishFile()
        {
            Owner.CacheData.MatsReses.UpdateData(OutputData);
            base.FinishFile();
        }
    }

    /// <summary>Reads a text resource the resource manager fetches: the text, or null with the error.</summary>
    static class TextResource
    {
        public static void Load(CharacterBase owner, ResId id, Action<string, string> finished)
        {
            HDModuleHandle.ResMgr.LoadResByGuid(id, owner.CharacterStyle, owner.CharacterLodLevel, r =>
            {
                // A missing cache path counts as a failure even without an error, since there
                // would be no file to read.
                if (!string.IsNullOrEmpty(r.error) || string.IsNullOrEmpty(r.CachePath))
                    finished(null, string.Format("download {0} failed, error: {1}", id.GetidInfoforPrint(), r.error));
                else
                    finished(File.ReadAllText(r.CachePath), null);
            });
        }

        public static float[] Numbers(string line)
        {
            // Commas, spaces and tabs all separate values, and runs of them count as one, so "1,
            // 2\t3" gives [1, 2, 3]. Invariant culture keeps "0.5" readable whatever the locale; a
            // non-numeric token throws.
            return line.Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        public static IEnumerable<string> Lines(string text)
        {
            // Trimming also strips a trailing '\r', so CRLF files parse the same; blank lines and
            // lines starting with '#' are skipped.
            return text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"));
        }
    }

    /// <summary>
    /// Fetches the bone-weight file of a part's relative part into the owner's cache (BpartReletiveBWinfos): one line
    /// a vertex, "index0,index1,index2,index3,weight0,weight1,weight2,weight3".
    /// </summary>
    public class LoaderBpartRealtiveBWinfo : ResLoaderWorkerBase<LoaderWorkerInfo, BpartReletiveBWInfo>
    {
        public LoaderBpartRealtiveBWinfo() : base() { }

        public LoaderBpartRealtiveBWinfo(LoaderWorkerInfo info, CharacterBase owner, Action<string> finished) : base(info, owner, finished) { }

        public override void LoadResinfo()
        {
            TextResource.Load(Owner, InputData.Resid, (text, error) =>
            {
                if (error != null)
                {
                    FinishedDel(error);
                    return;
                }
                // Every line needs at least eight numbers. "3,4,0,0,0.75,0.25,0,0" gives bones 3
                // and 4 at weights 0.75 and 0.25. Fractional indices are truncated by the cast.
                var weights = TextResource.Lines(text).Select(TextResource.Numbers).Select(n => new BoneWeight
                {
                    boneIndex0 = (int)n[0], boneIndex1 = (int)n[1], boneIndex2 = (int)n[2], boneIndex3 = (int)n[3],
                    weight0 = n[4], weight1 = n[5], weight2 = n[6], weight3 = n[7]
                }).ToArray();
                OutputData = new BpartReletiveBWInfo { Resid = InputData.Resid, BoneWeights = weights };
                // Stored in the cache directly, since this worker does not override FinishFile.
                Owner.CacheData.BpartReletiveBWinfos.UpdateData(OutputData);
                FinishFile();
            });
        }
    }

    /// <summary>
    /// Fetches a skeleton modifier file (a shoe's bone offsets) into the owner's cache (BpartReletiveSkeletonInfos):
    /// one line a bone, "name,dx,dy,dz" (its position offset).
    /// </summary>
    public class LoaderModifierSkeletonInfo : ResLoaderWorkerBase<LoaderWorkerInfo, BpartReletiveSkeletonInfo>
    {
        public LoaderModifierSkeletonInfo() : base() { }

        public LoaderModifierSkeletonInfo(LoaderWorkerInfo info, CharacterBase owner, Action<string> finished) : base(info, owner, finished) { }

        public override void LoadResinfo()
        {
            TextResource.Load(Owner, InputData.Resid, (text, error) =>
            {
                if (error != null)
                {
                    FinishedDel(error);
                    return;
                }
                var infos = new List<BoneInfo>();
                foreach (var line in TextResource.Lines(text))
                {
                    // Only the first comma splits off the name, so names may hold spaces. The rest
                    // is rejoined and parsed: "Bip01 L Foot,0,0.02,0" gives the name "Bip01 L
                    // Foot" and an offset of (0, 0.02, 0).
                    var parts = line.Split(',');
                    var n = TextResource.Numbers(string.Join(",", parts.Skip(1).ToArray()));
                    infos.Add(new BoneInfo
                    {
                        BoneName = parts[0].Trim(),
                        LocalTranslate = new Vector3(n[0], n[1], n[2]),
                        LocalRotation = Quaternion.identity,
                        LocalScale = Vector3.one
                    });
                }
                OutputData = new BpartReletiveSkeletonInfo { Resid = InputData.Resid, SkeletonInfos = infos };
                Owner.CacheData.BpartReletiveSkeletonInfos.UpdateData(OutputData);
                FinishFile();
            });
        }
    }
}
