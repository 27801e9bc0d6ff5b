/*
 * Builds an in-memory sample of a four-legged animal for the avatar editor tests. It provides XML
 * for the animal's saved config, its species resource and its skeleton config, plus text prefabs
 * and a clip packed into zip bundles and loaded back through AssetBundle. Assets() ties these
 * together: the guids referenced in AnimalXml and SpeciesXml are the keys under which the
 * skeleton, the idle clip and the skins are stored, so a loader that follows the config's
 * references finds each one. MemoryAssets answers every load synchronously and records each
 * request in Loaded for tests to inspect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using AnimalEditor.Common;
using UnityEngine;

namespace Tests.AnimalEditor
{
    /// <summary>
    /// A sample four-legged animal (examples/Data009's): its saved config, its species, skeleton config and
    /// assets, and an asset manager handing them out from memory as a host's would.
    /// </summary>
    public static class AnimalSamples
    {
        /// <summary>
        /// The XML builders and the asset keys share these guids. Passing other values to the
        /// builders creates references that Assets() cannot satisfy, which lets tests reach missing
        /// assets.
        /// </summary>
        public const string Skeleton = "skeleton-1", Idle = "idle-1", Red = "skin-red", Grey = "skin-grey", Species = "species-1";

        /// <summary>
        /// The NeckLength adjust names an edit part defined in SkeletonXml, and the idle state's
        /// guid must equal an AmtState guid in the species for the references to line up.
        /// </summary>
        public static string AnimalXml(string skeleton = Skeleton, string species = Species, string idle = Idle) =>
            "<AnimalConfig Name=\"Fox\" SkeletonGuid=\"" + skeleton + "\" AnimalResourceGuid=\"" + species + "\">" +
            "<AdjustDataList><Adjust AdjustName=\"NeckLength\" Rate=\"0.8\" /></AdjustDataList>" +
            "<AnimationConfig><DefaultState>idle</DefaultState><AmtState><AmtState Name=\"idle\" Guid=\"" + idle + "\" /></AmtState></AnimationConfig>" +
            "<SkinPartList><SkinPart PartType=\"Body\" Index=\"1\" /></SkinPartList></AnimalConfig>";

        public static string SpeciesXml(string skeleton = Skeleton, string red = Red, string grey = Grey, string idle = Idle) =>
            "<AnimalResourceConfig Version=\"0.11.0.0\"><Skeleton>" + skeleton + "</Skeleton><SkinPartList>" +
            "<SkinPart PartName=\"Body\" Index=\"0\"><SkinOptionList>" +
            "<Skin Name=\"Red\" ModelGuid=\"" + red + "\"><MaterialList /></Skin>" +
            "<Skin Name=\"Grey\" ModelGuid=\"" + grey + "\"><MaterialList /></Skin>" +
            "</SkinOptionList></SkinPart></SkinPartList>" +
            "<AmtStateList><AmtState Name=\"idle\" Guid=\"" + idle + "\" /></AmtStateList></AnimalResourceConfig>";

        /// <summary>
        /// Every bone named in the edit parts and the IK config (Neck, LegFL to LegBR, Tail1 to
        /// Tail3) exists in SkeletonPrefab's hierarchy. NeckLength moves the neck by up to 0.1 in y
        /// either way, and TailSize scales Tail1 between 0.5 and 1.5.
        /// </summary>
        public const string SkeletonXml =
            "<Skelton><CameraConfig>" +
            "<CameraTransInfo TransName=\"MinCameraDistance\" CameraFOV=\"60\"><CameraPos x=\"0\" y=\"1\" z=\"-2\" /><CameraRota x=\"10\" y=\"0\" z=\"0\" /></CameraTransInfo>" +
            "<CameraTransInfo TransName=\"MaxCameraDistance\" CameraFOV=\"60\"><CameraPos x=\"0\" y=\"2\" z=\"-6\" /><CameraRota x=\"15\" y=\"0\" z=\"0\" /></CameraTransInfo>" +
            "</CameraConfig><RoleEditPartConfig>" +
            "<EditPartInfo PartName=\"NeckLength\" BelongPart=\"Head\"><Boneinfo BoneName=\"Neck\" BoneEditType=\"Position\"><BoneMinValue x=\"0\" y=\"-0.1\" z=\"0\" /><BoneMaxValue x=\"0\" y=\"0.1\" z=\"0\" /></Boneinfo></EditPartInfo>" +
            "<EditPartInfo PartName=\"TailSize\" BelongPart=\"Tail\"><Boneinfo BoneName=\"Tail1\" BoneEditType=\"Scale\"><BoneMinValue x=\"0.5\" y=\"0.5\" z=\"0.5\" /><BoneMaxValue x=\"1.5\" y=\"1.5\" z=\"1.5\" /></Boneinfo></EditPartInfo>" +
            "</RoleEditPartConfig><IKConfig><QuarGrounders><QuarGrounder><ElementName>Ground</ElementName><weight>1</weight>" +
            "<frontLegs><frontLeg>LegFL</frontLeg><frontLeg>LegFR</frontLeg></frontLegs><backLegs><backLeg>LegBL</backLeg><backLeg>LegBR</backLeg></backLegs>" +
            "</QuarGrounder></QuarGrounders><LimbDatas><Limb><ElementName>Tail</ElementName><bone1>Tail1</bone1><bone2>Tail2</bone2><bone3>Tail3</bone3></Limb></LimbDatas></IKConfig></Skelton>";

        /// <summary>
        /// Two spaces of indent per level give the hierarchy: Tail1 holds Tail2, which holds Tail3,
        /// the same chain the tail limb's bone1 to bone3 name.
        /// </summary>
        public const string SkeletonPrefab =
            "GameObject: Fox\n  GameObject: Bip_root\n    GameObject: Neck\n    GameObject: LegFL\n    GameObject: LegFR\n" +
            "    GameObject: LegBL\n    GameObject: LegBR\n    GameObject: Tail1\n      GameObject: Tail2\n        GameObject: Tail3\n";

        /// <summary>
        /// The Body child carries the SkinnedMeshRenderer that Assets() looks up to give each skin
        /// a mesh.
        /// </summary>
        public static string SkinPrefab(string name) => "GameObject: " + name + "\n  GameObject: Body\n    Component: UnityEngine.SkinnedMeshRenderer\n";

        /// <summary>A stand-in asset bundle: a zip of the named files.</summary>
        public static byte[] Bundle(params string[] nameAndText)
        {
            using (var ms = new MemoryStream())
            {
                // leaveOpen true keeps the memory stream usable after the archive is disposed. The
                // archive writes its central directory only on that dispose, so ToArray must run
                // after this using block ends.
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    // Arguments come in name and text pairs: index i is an entry name and i + 1 is
                    // its contents. An odd count therefore throws on the last name.
                    for (int i = 0; i < nameAndText.Length; i += 2)
                    {
                        using (var w = new StreamWriter(zip.CreateEntry(nameAndText[i]).Open())) w.Write(nameAndText[i + 1]);
                    }
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Loads one asset from a one-file bundle, then unloads the bundle with false, which keeps
        /// the loaded object alive while freeing the bundle itself.
        /// </summary>
        static T FromBundle<T>(string file, string text, string asset) where T : UnityEngine.Object
        {
            var bundle = AssetBundle.LoadFromMemory(Bundle(file, text));
            var loaded = bundle.LoadAsset<T>(asset);
            bundle.Unload(false);
            return loaded;
        }

        /// <summary>The sample's assets in memory (the skins get a one-triangle mesh each).</summary>
        public static MemoryAssets Assets()
        {
            // Keys combine type and guid, so one guid can serve different asset types.
            var assets = new MemoryAssets();
            // The animal config is stored under animal-1; it references the species and skeleton
            // guids added next.
            assets.Add(AnimalAssetType.AnmialConfig, "animal-1", AnimalXml());
            assets.Add(AnimalAssetType.AnimalResourceConfig, Species, SpeciesXml());
            assets.Add(AnimalAssetType.SkeletonConfig, Skeleton, SkeletonXml);
            var skeleton = FromBundle<GameObject>("Skeleton.prefab", SkeletonPrefab, "Skeleton");
            assets.Add(AnimalAssetType.Skeleton, Skeleton, skeleton);
            // The clip text gives the idle clip a length of one second.
            assets.Add(AnimalAssetType.AnimationClip, Idle, FromBundle<AnimationClip>("idle.anim", "length: 1\n", "idle"));
            foreach (var skin in new[] { Red, Grey })
            {
                // Each skin comes from its own bundle whose prefab is named after the skin; the
                // asset inside is called Skin both times.
                var go = FromBundle<GameObject>("Skin.prefab", SkinPrefab(skin), "Skin");
                // The text prefab carries no mesh, so each skin gets a one-triangle mesh named
                // after it, which lets tests tell the Red and Grey meshes apart.
                go.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh = new Mesh
                {
                    name = skin,
                    vertices = new[] { Vector3.zero, Vector3.up, Vector3.right },
                    triangles = new[] { 0, 1, 2 }
                };
                assets.Add(AnimalAssetType.Skin, skin, go);
            }
            // The tool shader is keyed by the name DecalCombine rather than a guid.
            assets.Add(AnimalAssetType.ToolShader, "DecalCombine", FromBundle<Shader>("DecalCombine.shader", "", "DecalCombine"));
            return assets;
        }
    }

    /// <summary>An asset manager over assets held in memory: each load answers at once, as a cache hit does.</summary>
    public class MemoryAssets : IAssetManager
    {
        /// <summary>
        /// Keys are (int)type + "/" + guid, the same form that Add and Load build.
        /// </summary>
        readonly Dictionary<string, object> _assets = new Dictionary<string, object>();
        /// <summary>
        /// Loaded records the type's enum name rather than its number, for example "Skin/skin-red",
        /// in call order.
        /// </summary>
        public readonly List<string> Loaded = new List<string>();

        /// <summary>
        /// Adding twice under the same type and guid replaces the earlier asset.
        /// </summary>
        public void Add(AnimalAssetType type, string guid, object asset) { _assets[(int)type + "/" + guid] = asset; }

        public void Load(AnimalAssetType resType, string guid, Action<object> completeCb, Action<float> progressCb = null)
        {
            // This overload forwards a null part, and the part is ignored either way.
            Load(resType, guid, null, completeCb, progressCb);
        }

        public void Load(AnimalAssetType resType, string guid, string part, Action<object> completeCb, Action<float> progressCb = null)
        {
            // Every request is recorded, including those for assets that are absent.
            Loaded.Add(resType + "/" + guid);
            // ReferenceIsNew is true exactly when an asset was found, and completeCb runs before
            // Load returns, so callers get their result synchronously.
            object asset;
            // A missing asset is a load info without asset, as the plug-in's manager answers a failed load.
            completeCb(new LoadAssetInfo { Asset = _assets.TryGetValue((int)resType + "/" + guid, out asset) ? asset : null, ResId = guid, ReferenceIsNew = asset != null });
        }

        /// <summary>
        /// Previews always answer null at once, and the cache calls do nothing because everything
        /// already lives in memory.
        /// </summary>
        public void LoadPreview(AnimalAssetType resType, string guid, Action<Texture2D> completeCb) { completeCb(null); }
        public void ClearCache() { }
        public void ReleaseAssetCache(string resId, AnimalAssetType resType) { }
    }
}
