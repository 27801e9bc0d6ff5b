using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GarreLor;
using HDAvartarModule;
using HDAvatarEditer;
using Tests.GarreLorTests;
using UnityEngine;
using Welrazo.MessageHelper;
using Xunit;

namespace Tests.HDAvatar
{
    /// <summary>075's HD avatar against the resource platform's stand-in: a role described by its XML, its parts fetched by id.</summary>
    [Collection("GarreLor")]
    public class HDAvatarTests : IClassFixture<ResPlatformFixture>, IDisposable
    {
        readonly ResPlatformFixture _platform;
        readonly string _cache = Path.Combine(Path.GetTempPath(), "hdavatar-tests-" + Guid.NewGuid().ToString("N")) + "/";
        readonly List<string> _styleFiles = new List<string>();

        public HDAvatarTests(ResPlatformFixture platform)
        {
            _platform = platform;
            PlayerLoopRunner.ClearScene();
            ResFactory.Instance.Init(_platform.CsHost, _platform.ResHost, _cache, false, "tests");
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
            foreach (var path in _styleFiles)
                if (Directory.Exists(path)) Directory.Delete(path, true); else File.Delete(path);
        }

        /// <summary>A new style with the shipped Default style's config (its body taking displacement maps and morphs when
        /// deltas, only morphs unless dmaps), in the streaming assets until the test ends; its name.</summary>
        string Style(bool deltas, bool dmaps = true)
        {
            string name = "Test" + Guid.NewGuid().ToString("N"), assets = Path.Combine(Application.streamingAssetsPath, "HDAvatarEditer/PublicAssets/");
            _styleFiles.Add(Directory.CreateDirectory(assets + name).FullName);
            foreach (var file in Directory.GetFiles(assets + "Default"))
            {
                string text = File.ReadAllText(file).Replace("Default", name);
                File.WriteAllText(Path.Combine(assets + name, Path.GetFileName(file).Replace("Default", name)),
                    deltas ? text.Replace("false</isAcceptDMap><isAcceptMorph>false", (dmaps ? "true" : "false") + "</isAcceptDMap><isAcceptMorph>true") : text);
            }
            return name;
        }

        static byte[] Bundle(params string[] nameAndText)
        {
            var ms = new MemoryStream();
            using (var zip = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Create, true))
                for (int i = 0; i + 1 < nameAndText.Length; i += 2)
                    using (var w = new StreamWriter(zip.CreateEntry(nameAndText[i]).Open()))
                        w.Write(nameAndText[i + 1]);
            return ms.ToArray();
        }

        /// <summary>A part bundle: the model (a skinned mesh on its own bones), its mesh and its materials (name: colour).</summary>
        static byte[] Part(string model, string[] bones, int vertices, params string[] materials)
        {
            var prefab = "GameObject: " + model + "\n  Component: UnityEngine.SkinnedMeshRenderer\n    sharedMesh: " + model + "Mesh\n"
                + "    sharedMaterials: [" + string.Join(", ", materials.Select(m => m.Split(':')[0]).ToArray()) + "]\n"
                + "    bones: [" + string.Join(", ", bones.Select(b => "@" + b).ToArray()) + "]\n"
                + string.Concat(bones.Select(b => "  GameObject: " + b + "\n").ToArray());
            var mesh = "vertices: " + string.Join("; ", Enumerable.Range(0, vertices).Select(i => i + ",0,0").ToArray()) + "\n"
                + "normals: " + string.Join("; ", Enumerable.Repeat("0,0,1", vertices).ToArray()) + "\n"
                + "triangles: 0,1,2\nboneWeights: " + string.Join("; ", Enumerable.Range(0, vertices).Select(i => "0,0,0,0,1,0,0,0").ToArray()) + "\n";
            var files = new List<string> { model + ".prefab", prefab, model + "Mesh.mesh", mesh };
            foreach (var m in materials)
                files.AddRange(new[] { m.Split(':')[0] + ".mat", "shader: HDAvatar/Cloth\n_Color: " + m.Split(':')[1] + "\n" });
            return Bundle(files.ToArray());
        }

        static string Description(string name, string[] parts, string[] resources, string style = "Default")
        {
            return "<CharacterInfo><RoleName>" + name + "</RoleName><RoleStyle>" + style + "</RoleStyle><roleShape>Woman</roleShape><RoleParts>"
                + string.Concat(parts.Select(p => "<RolePartInfo><type>" + p.Split(':')[0] + "</type><PartName>" + p.Split(':')[0] + "</PartName><RolepartPath>" + p.Split(':')[1] + "</RolepartPath><layer>0</layer></RolePartInfo>").ToArray())
                + "</RoleParts><ResInfoList>" + string.Concat(resources).Replace("'", "\"") + "</ResInfoList><Modifierdatalist>"
                + string.Concat(parts.Select(p => "<ModifierData_BodyPart><BodypartCate>" + p.Split(':')[0] + "</BodypartCate><BodyAssetPath>" + p.Split(':')[1] + "</BodyAssetPath></ModifierData_BodyPart>").ToArray())
                + "</Modifierdatalist></CharacterInfo>";
        }

        static string Res(string loader, string id, string name)
        {
            return "<Res Loader='" + loader + "' Netguid='" + id + "' LocalResName='" + name + "' ResType='assetbundle'/>";
        }

        internal class Sample
        {
            public string Role, Boots, Missing;
        }

        /// <summary>A role (skeleton; body, head with an eyebrow material, sneakers) and a boots description, published under fresh ids;
        /// the head's model (its prefab, and so the part's object) named headModel.</summary>
        internal static Sample PublishSample(ResPlatformFixture _platform, string headModel = "Head_Woman", string style = "Default")
        {
            string N() => Guid.NewGuid().ToString();
            string role = N(), skeleton = N(), body = N(), head = N(), sneaker = N(), boots = N(), boot = N();
            _platform.Publish(skeleton, "skeleton.assetbundle", Bundle("Skeleton.prefab", "GameObject: Skeleton\n  GameObject: Hips\n    GameObject: Spine\n      GameObject: Head\n    GameObject: LeftFoot\n"));
            _platform.Publish(body, "body.assetbundle", Part("Body_Woman", new[] { "Hips", "Spine" }, 4, "BodySkin:1,0.8,0.7,1"));
            _platform.Publish(head, "head.assetbundle", Part(headModel, new[] { "Head" }, 3, "HeadSkin:1,0.8,0.7,1", "Head_Eyebrow:0.2,0.1,0,1"));
            _platform.Publish(sneaker, "sneaker.assetbundle", Part("Shoe_Sneaker", new[] { "LeftFoot" }, 4, "SneakerCanvas:1,1,1,1"));
            _platform.Publish(boot, "boot.assetbundle", Part("Shoe_Boot", new[] { "LeftFoot" }, 3, "BootLeather:0.4,0.2,0.1,1"));
            _platform.Publish(role, "role.xml", Encoding.UTF8.GetBytes(Description("Lily", new[] { "Body:Body_Woman", "Head:" + headModel, "Shoe:Shoe_Sneaker" }, new[]
            {
                Res("SkeletonLoaderWorker", skeleton, "Skeleton"), Res("BodyPartLoaderWorker", body, "Body_Woman"),
                Res("BodyPartLoaderWorker", head, headModel), Res("BodyPartLoaderWorker", sneaker, "Shoe_Sneaker"),
                Res("BodyPartLoaderWorker", body, "Body_Woman")
            }, style)));
            _platform.Publish(boots, "boots.xml", Encoding.UTF8.GetBytes(Description("Boots", new[] { "Shoe:Shoe_Boot" }, new[] { Res("BodyPartLoaderWorker", boot, "Shoe_Boot") })));
            return new Sample { Role = role, Boots = boots, Missing = N() };
        }

        static CharacterBase Load(ResId id, out List<string> errors)
        {
            bool? ok = null;
            CharacterBase role = null;
            List<string> errs = null;
            CharacterFactory.LoadRole(id, 0, true, (s, r, e) => { ok = s; role = r; errs = e; });
            Assert.True(ResFactoryTests.Frames(() => ok != null), "no answer for " + id.Netguid);
            errors = errs;
            return ok.Value ? role : null;
        }

        internal static CharacterBase Load(Sample sample)
        {
            List<string> errors;
            var role = Load(new ResId(sample.Role, "", RESTYPE.XmlFile.ToString()), out errors);
            Assert.True(role != null, string.Join("; ", (errors ?? new List<string>()).ToArray()));
            return role;
        }

        static string Shoes(CharacterBase role, string id)
        {
            string answer = "pending";
            role.ChangeEditorShoes(new ResId(id, "", RESTYPE.XmlFile.ToString()), e => answer = e);
            Assert.True(ResFactoryTests.Frames(() => answer != "pending"), "no answer for the shoes");
            return answer;
        }

        static string[] Parts(CharacterBase role)
        {
            return role.AvatarRole.ModelsInBody.OrderBy(p => p.PartName).Select(p => p.PartName + ":" + p.model.name).ToArray();
        }

        // Job 1: a role by its description's id: its resources fetched through 151, the skeleton made the role's bones and
        // each body part's model put on them.
        [Fact]
        public void ARoleLoadsFromItsDescription()
        {
            var role = Load(PublishSample(_platform));

            Assert.IsType<Character>(role);
            Assert.Equal("Default", role.CharacterStyle);
            Assert.Equal(new[] { "Body:Body_Woman", "Head:Head_Woman", "Shoe:Shoe_Sneaker" }, Parts(role));
            var head = role.AvatarRole.GetSkinModelByType("Head", 0).GetComponent<SkinnedMeshRenderer>();
            Assert.Equal(new[] { Vector3.zero, Vector3.right, 2 * Vector3.right }, head.sharedMesh.vertices);
            Assert.Same(role.AvatarRole.FindBone("Head"), head.bones.Single());
            Assert.True(head.bones.Single().IsChildOf(role.transform));
        }

        // A description that cannot be fetched fails the load: no role, the error passed on.
        [Fact]
        public void AMissingDescriptionFailsTheLoad()
        {
            List<string> errors;
            Assert.Null(Load(new ResId(Guid.NewGuid().ToString(), "", RESTYPE.XmlFile.ToString()), out errors));
            Assert.NotEmpty(errors);
        }

        // Job 2: the colour of a subpart combined into a part (the head's eyebrow): its materials take it, the other
        // materials keep theirs, and the description records it; a subpart the style does not have is refused.
        [Fact]
        public void ASubpartColourChanges()
        {
            var role = Load(PublishSample(_platform));

            Assert.True(role.ChangeCombineSubPartDiffuseColorByPartname("Eyebrow", Color.red));

            var mats = role.AvatarRole.GetSkinModelByType("Head", 0).GetComponent<SkinnedMeshRenderer>().sharedMaterials;
            Assert.Equal(Color.red, mats.Single(m => m.name == "Head_Eyebrow").GetColor("_Color"));
            Assert.Equal(new Color(1, 0.8f, 0.7f, 1), mats.Single(m => m.name == "HeadSkin").GetColor("_Color"));
            Assert.Equal(Color.red, role.GetSubpartDiffuseColorByPartname("Eyebrow"));
            var recorded = role.CharacterSerializedata.Modifierdatalist.OfType<ModifierDataSubpartColor>().Single();
            Assert.Equal(Color.red, recorded.DiffuseColor);

            // The description saved twice keeps its skin colour.
            role.CharacterSerializedata.Modifierdatalist.Add(new ModifierDataSkinColor(new Color(1, 0.5f, 0, 1)));
            string saved = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            _styleFiles.Add(saved);
            role.CharacterSerializedata.SerializeCharacterInfo(saved);
            role.CharacterSerializedata.SerializeCharacterInfo(saved);
            HDAvatarEditer.CharacterInfo back = null;
            Assert.Null(HDAvatarEditer.CharacterInfo.DeserializeCharacterInfo(saved, ref back));
            Assert.Equal(new Color(1, 0.5f, 0, 1), back.Modifierdatalist.OfType<ModifierDataSkinColor>().Single().modCol);
        }

        // Job 2 and its rule: a shoe swap puts the new shoes on in place of the old (one shoe part, the old model gone),
        // the other parts kept; the description now names the new shoes.
        [Fact]
        public void ShoesAreSwapped()
        {
            var sample = PublishSample(_platform);
            var role = Load(sample);
            var sneaker = role.AvatarRole.GetSkinModelByType("Shoe", 0);
            var body = role.AvatarRole.GetSkinModelByType("Body", 0);

            Assert.Null(Shoes(role, sample.Boots));
            PlayerLoopRunner.RunFrame();

            Assert.Equal(new[] { "Body:Body_Woman", "Head:Head_Woman", "Shoe:Shoe_Boot" }, Parts(role));
            Assert.True(sneaker == null, "the old shoes stay");
            Assert.Same(body, role.AvatarRole.GetSkinModelByType("Body", 0));
            Assert.Equal(new[] { "Shoe_Boot" }, role.CharacterSerializedata.RoleParts.Where(p => p.type == "Shoe").Select(p => p.RolepartPath));
            Assert.Equal(new[] { "Body_Woman", "Head_Woman", "Shoe_Boot" },
                role.CharacterSerializedata.Modifierdatalist.OfType<ModifierDataBodyPart>().Select(m => m.BodyAssetPath).OrderBy(s => s));
        }

        // Shoes that cannot be fetched leave the role as it was.
        [Fact]
        public void MissingShoesLeaveTheRole()
        {
            var sample = PublishSample(_platform);
            var role = Load(sample);

            Assert.NotNull(Shoes(role, sample.Missing));

            Assert.Equal(new[] { "Body:Body_Woman", "Head:Head_Woman", "Shoe:Shoe_Sneaker" }, Parts(role));
        }

        // Job 3: a live bone edit moves a bone from the pose it had when the edit began (a second edit replaces the first).
        [Fact]
        public void ABoneIsAdjustedLive()
        {
            var role = Load(PublishSample(_platform));
            var spine = role.AvatarRole.FindBone("Spine");
            var start = spine.localPosition;
            var manager = new RealtimeModifierManager(role);
            var names = new List<string>();
            role.m_DelRoleModify = (r, type, resNames) => names.AddRange(resNames);

            Func<float, RealtimeModifierManager.ModifyUnifiedData> up = y => new RealtimeModifierManager.ModifyUnifiedData
            {
                BoneOffset = new List<RealtimeModifierAdjustBone.ModifiedBoneOffset> { new RealtimeModifierAdjustBone.ModifiedBoneOffset { BoneName = "Spine", LocalPositionOffset = new Vector3(0, y, 0), type = RealtimeModifierAdjustBone.AdjustType.Position } }
            };
            manager.BeginAdjustBone(up(0).BoneOffset);
            manager.ModifyUnified(up(0.5f));
            manager.ModifyUnified(up(0.25f));

            Assert.Equal(start + new Vector3(0, 0.25f, 0), spine.localPosition);
            Assert.Equal(new[] { "Spine", "Spine" }, names);
        }

        // Job 3: a unified reshape moves the bones and the mesh deltas together; at its end each delta's vertices move by
        // its weight and the description keeps the weight. (Nothing in the tree loads a morph: the body's morph is put in
        // the role's loaded datas as a morph loader would.)
        // A body taking morphs but no displacement maps is reshaped the same.
        [Theory, InlineData(true), InlineData(false)]
        public void AUnifiedReshapeMovesTheDeltasVertices(bool dmaps)
        {
            var role = Load(PublishSample(_platform, style: Style(true, dmaps)));
            var body = role.AvatarRole.GetSkinModelByType("Body", 0).GetComponent<SkinnedMeshRenderer>();
            var start = body.sharedMesh.vertices;
            role.Data.MorphDatas.UpdateData(new LoadedMorphData { Name = "Fat", PartName = "Body", BSInfo = new MorphBSInfo { deltVerts = Enumerable.Repeat(Vector3.up, 4).ToArray(), deltNormals = new Vector3[4], deltTangents = new Vector3[4] } });
            var manager = new RealtimeModifierManager(role);
            Func<float, RealtimeModifierManager.ModifyUnifiedData> edit = w => new RealtimeModifierManager.ModifyUnifiedData
            {
                BoneOffset = new List<RealtimeModifierAdjustBone.ModifiedBoneOffset> { new RealtimeModifierAdjustBone.ModifiedBoneOffset { BoneName = "Spine", LocalPositionOffset = new Vector3(0, w, 0), type = RealtimeModifierAdjustBone.AdjustType.Position } },
                MeshDelta = new List<RealtimeModifyUnified.ModifiedMeshDeltaData> { new RealtimeModifyUnified.ModifiedMeshDeltaData { MeshDeltaID = "Fat", Weight = w } }
            };
            var spine = role.AvatarRole.FindBone("Spine").localPosition;

            manager.BeginUnified(edit(0));
            manager.ModifyUnified(edit(0.5f));
            manager.EndUnified();

            Assert.Equal(start.Select(v => v + new Vector3(0, 0.5f, 0)), body.sharedMesh.vertices);
            Assert.Equal(spine + new Vector3(0, 0.5f, 0), role.AvatarRole.FindBone("Spine").localPosition);
            Assert.Equal(0.5f, role.CharacterSerializedata.Modifierdatalist.OfType<ModifierDataMorph>().Single().ChannelValue);
        }

        // A body whose displacement maps move bones (its vertices written from the maps' deltas) and that takes a morph too:
        // each map moves the vertices by its weight, the offsets summing, the morph (a blend shape) is passed over, and so is
        // the maps' missing thin side.
        [Fact]
        public void ABoneMovingMapReshapesAPartWithAMorph()
        {
            string style = Style(true);
            var role = Load(PublishSample(_platform, style: style));
            HDModuleHandle.ResMgr.GetRoleStyle(style).SetRoleConfig(role.RolePhysique, new DEFORMATIONCONFIG { AllDmapConfig = { new DmapInfo { DmapID = "7" }, new DmapInfo { DmapID = "8" } } });
            var body = role.AvatarRole.GetSkinModelByType("Body", 0).GetComponent<SkinnedMeshRenderer>();
            var start = body.sharedMesh.vertices;
            foreach (var id in new[] { "7", "8" })
            {
                var map = new DMapLoadResult(id, 0f, id + "_1");
                map.DmapInfos.Add(new DmapVerticesInfo { BodyName = "Body_Woman", BodypartCate = "Body", vertices = Enumerable.Repeat(id == "7" ? Vector3.right : Vector3.forward, 4).ToArray() });
                map.AdjustBonesInDmap.Add(new ModifierDataAdjustBone { BoneName = "Spine" });
                role.Data.DMapDatas.UpdateData(map);
            }
            role.Data.MorphDatas.UpdateData(new LoadedMorphData { Name = "Fat", PartName = "Body", BSInfo = new MorphBSInfo { deltVerts = Enumerable.Repeat(Vector3.up, 4).ToArray(), deltNormals = new Vector3[4], deltTangents = new Vector3[4] } });
            var manager = new RealtimeModifierManager(role);
            Func<float, RealtimeModifierManager.ModifyUnifiedData> edit = w => new RealtimeModifierManager.ModifyUnifiedData
            {
                MeshDelta = new List<RealtimeModifyUnified.ModifiedMeshDeltaData> { new RealtimeModifyUnified.ModifiedMeshDeltaData { MeshDeltaID = "7", Weight = w }, new RealtimeModifyUnified.ModifiedMeshDeltaData { MeshDeltaID = "8", Weight = w }, new RealtimeModifyUnified.ModifiedMeshDeltaData { MeshDeltaID = "Fat", Weight = w } }
            };

            manager.BeginUnified(edit(0));
            manager.ModifyUnified(edit(0.5f));
            ResFactoryTests.Frames(() => body.sharedMesh.vertices[0] != start[0], 3);

            Assert.Equal(start.Select(v => v + new Vector3(0.5f, 0, 0.5f)), body.sharedMesh.vertices);
        }

        // Job 4: the part ids of a description, each once, in the order first named.
        [Fact]
        public void ADescriptionListsItsPartIds()
        {
            var sample = PublishSample(_platform);
            string path = null;
            ResFactory.Instance.GetAssetFile(sample.Role, d => path = d.LocalPath);
            Assert.True(ResFactoryTests.Frames(() => path != null));

            var ids = CharacterFactory.GetRolePartsIds(path, 0);

            Assert.Equal(new[] { "Skeleton", "Body_Woman", "Head_Woman", "Shoe_Sneaker" }, ids.Select(i => i.LocalResName));
            Assert.Null(CharacterFactory.GetRolePartsIds(Path.Combine(_cache, "none.xml"), 0));
        }

        // Job 5: a style's config is read from the files 075 ships for it (its parts, its humanoid bones), once.
        [Fact]
        public void AStyleReadsItsConfig()
        {
            var config = HDModuleHandle.ResMgr.GetRoleStyleConfig("Default");

            Assert.Equal(new[] { "Body", "Head", "Shoe" }, config.AllPartDescriptor.Select(p => p.PartName));
            Assert.True(config.QueryPartDescriptor("Head").Value.IsExitSubpartInfo("Eyebrow"));
            Assert.True(config.BoneMappingHumanBone.Value.IsHumanBone("Hips"));
            Assert.Same(config, HDModuleHandle.ResMgr.GetRoleStyleConfig("Default"));
            Assert.Empty(HDModuleHandle.ResMgr.GetRoleStyleConfig("NoSuchStyle").AllPartDescriptor);
        }

        // Job 5: a style's resource database is the one its environment's CommonRes JSON names by id: a role of the style
        // fetches it (through 151, as the role's parts) before the style is read, and the style's lookups answer from it.
        [Fact]
        public void AStylesDatabaseIsFetchedByItsId()
        {
            string style = Style(false), db = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db"), id = Guid.NewGuid().ToString();
            using (var connection = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + db))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = "CREATE TABLE ResInfo(ResName TEXT, ResGuid TEXT, Category TEXT, ResType TEXT); INSERT INTO ResInfo VALUES('Shoe_Sneaker', 'a-sneaker', 'Shoe', 'assetbundle')";
                command.ExecuteNonQuery();
            }
            _platform.Publish(id, "style.db", File.ReadAllBytes(db));
            string json = Path.Combine(Application.streamingAssetsPath, "HDAvatarEditer/Release_" + style + "_CommonRes.json");
            _styleFiles.Add(json);
            File.WriteAllText(json, "{\"SqliteData\": [{\"netguid\": \"" + id + "\"}]}");

            Load(PublishSample(_platform, style: style));

            var info = HDModuleHandle.ResMgr.GetResInfoByResName("Shoe_Sneaker", style);
            Assert.Equal("Shoe", info.Value.Category);
            Assert.Equal("a-sneaker", info.Value.ResGuid);
        }

        // The module loaded on demand as "HDAvatarPlugin" (101's CharacterInit) reports its initialization.
        [Fact]
        public void TheModuleReportsItsInit()
        {
            List<InitResultInfo> results = null;
            MessageHandler<List<InitResultInfo>> listener = r => results = r;
            MessageHelper.AddListener(HDModuleHandle.InitFinishedMessage, listener);
            try
            {
                var attribute = (global::Tomato.Modularity.ModuleAttribute)typeof(HDModuleHandle).GetCustomAttributes(typeof(global::Tomato.Modularity.ModuleAttribute), false).Single();
                Assert.Equal("HDAvatarPlugin", attribute.ModuleName);
                new HDModuleHandle().Initialize(null);
                Assert.True(results.Single().IsSuccess);
            }
            finally
            {
                MessageHelper.RemoveListener(HDModuleHandle.InitFinishedMessage, listener);
            }
        }
    }
}
