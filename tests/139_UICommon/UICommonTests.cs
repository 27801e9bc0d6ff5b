/*
 * Exercises the UI common layer through xUnit facts that share one global scene and container. The
 * constructor clears the scene, references the image and text control types and rebuilds the
 * dependency container before every fact, so mounting by factory key and resolving
 * DynamicControlSetter both work. The skin fact drives TestSkinSuite against SkinTarget to show
 * how Apply, ApplyNewSkin and the three-argument Apply each fill sprite members. Other facts pump
 * PlayerLoopRunner frames for ConfigReader's asynchronous streaming read and check how the setter
 * flags nested controls as internal.
 */
using System;
using System.Diagnostics;
using System.IO;
using Autofac;
using Autofac.Core.Registration;
using Common._3dpControl;
using MeldeLor.UI;
using NAssetsDatabase;
using UICommon._3dpControl;
using UnityEngine;
using Xunit;

namespace Tests.UICommonTests
{
    /// <summary>
    /// Gives the skin suite two sprite members to fill: Empty starts null and Kept starts with its
    /// own pack and asset, so a fact can tell which members a pass touched.
    /// </summary>
    public class SkinTarget
    {
        public AssetSprite Empty { get; set; }
        public AssetSprite Kept = new AssetSprite { PackIdentifier = "mine", Asset = "a" };
    }

    /// <summary>A suite registering two members of its target as skin, as the control suites do.</summary>
    public class TestSkinSuite : SkinSuiteBase
    {
        /// <summary>
        /// Both registered skins use this pack, so a member filled by them reads "pack/skin" as its
        /// Identifier.
        /// </summary>
        public override string DefaultIdentifier { get; set; } = "pack";
        public SkinTarget Target;
        /// <summary>
        /// Name of the first member to skin; a fact sets it to a member SkinTarget lacks, which
        /// makes ApplyNewSkin throw NotSupportedException.
        /// </summary>
        public string Member = "Empty";

        /// <summary>
        /// Runs on each apply pass and registers two members every time: the one named by Member,
        /// and Kept, each with a skin sprite built from DefaultIdentifier.
        /// </summary>
        protected override void OnApply(GameObject target)
        {
            RegisterAsSkin(Target, Member, new AssetSprite { PackIdentifier = DefaultIdentifier, Asset = "skin" });
            RegisterAsSkin(Target, "Kept", new AssetSprite { PackIdentifier = DefaultIdentifier, Asset = "skin" });
        }
    }

    /// <summary>
    /// Facts in the same xUnit collection do not run in parallel, which matters because these facts
    /// clear the global scene and rebuild the container.
    /// </summary>
    [Collection("Designer")]
    public class UICommonTests
    {
        public UICommonTests()
        {
            PlayerLoopRunner.ClearScene();
            // The control parts are loaded, as the player loads every assembly in its folder.
            var parts = new[] { typeof(global::UnityImage.UnityImage), typeof(global::UnityText.UnityText) };
            // The container is rebuilt after the control types above are referenced, so factory
            // keys such as "UnityImage" resolve.
            DependencyInjection.Build(null);
        }

        [Fact]
        public void ControlsMountOnTemplatesByTheirFactoryKey()
        {
            var image = new UguiImageCreator().Create();
            IControl mounted = image.Mount("UnityImage");
            Assert.IsType<global::UnityImage.UnityImage>(mounted);
            Assert.Equal("UnityImage", ControlUtility.GetControlType(mounted));
            Assert.Equal(UnityEngine.UI.Image.Type.Sliced, image.GetComponent<UnityEngine.UI.Image>().type);

            // The generic Mount overload is checked as well, and setting Name renames the
            // GameObject it sits on.
            var text = new UguiTextCreator().Create().Mount<global::UnityText.UnityText>();
            text.Name = "Title";
            Assert.Equal("Title", text.gameObject.name);
            Assert.IsType<global::UnityText.UnityText>(Control.Create("UnityText"));

            // An unknown key surfaces Autofac's ComponentNotRegisteredException, and its message
            // names the key.
            var error = Assert.Throws<ComponentNotRegisteredException>(() => new GameObject("Bare").Mount("NoSuchControl"));
            Assert.Contains("NoSuchControl", error.Message);
        }

        [Fact]
        public void SkinFillsOnlyEmptyMembersAndAWriteBackPassNeverSkins()
        {
            var go = new GameObject("Skinned");
            var target = new SkinTarget();
            var suite = new TestSkinSuite { Target = target };

            // A plain Apply fills the null member with a sprite whose PackIdentifier is null, not
            // the registered "pack" skin.
            suite.Apply(go);
            Assert.NotNull(target.Empty);
            Assert.Null(target.Empty.PackIdentifier);
            target.Empty = null;

            // ApplyNewSkin fills only null members: Empty, reset above, becomes "pack/skin", while
            // Kept stays "mine/a".
            suite.ApplyNewSkin(go);
            Assert.Equal("pack/skin", target.Empty.Identifier);
            Assert.Equal("mine/a", target.Kept.Identifier);

            suite.Member = "Missing";
            Assert.Throws<NotSupportedException>(() => suite.ApplyNewSkin(go));

            // The three-argument Apply puts the new value into the caller's sprite.
            suite.Apply(go, target.Kept, new AssetSprite { PackIdentifier = "other", Asset = "b" });
            Assert.Equal("other/b", target.Kept.Identifier);
            // A null new value is rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => suite.Apply(go, target.Kept, null));
        }

        [Fact]
        public void ConfigReaderReadsResourcesAndStreamingAssets()
        {
            var reader = new ConfigReader();
            string resource = null, missing = null, streamed = null;
            // Each read reports through its success or error callback; null is passed for the
            // callback a case does not expect to be called.
            reader.ReadIniFromResource("font/FontConfiguration", t => resource = t, null);
            reader.ReadIniFromResource("no/such/config", null, e => missing = e);
            // The streaming read completes on later frames, so frames are pumped until streamed is
            // set or ten seconds pass. The error callback also sets streamed, so a failure ends
            // the wait and shows up in the assertion.
            reader.ReadIniFromStreaming(Path.Combine(Application.streamingAssetsPath, "NDR/NdrClient.json"), t => streamed = t, e => streamed = "failed " + e);
            var clock = Stopwatch.StartNew();
            while (streamed == null && clock.Elapsed.TotalSeconds < 10) PlayerLoopRunner.RunFrame();

            Assert.Contains("<Font Name=\"Arial\"", resource);
            // The error message names the resource path that was not found.
            Assert.Contains("no/such/config", missing);
            Assert.Contains("\"Host\"", streamed);
        }

        [Fact]
        public void DynamicControlSetterMarksControlsInternal()
        {
            var setter = DependencyInjection.Container.Resolve<DynamicControlSetter>();
            var panel = new GameObject("Panel");
            var label = new UguiTextCreator().Create();
            label.transform.SetParent(panel.transform);
            var decor = new GameObject("Decor");
            decor.transform.SetParent(panel.transform);
            // The panel gets its own Control and the label a mounted UnityText, while Decor gets
            // no control.
            var outer = panel.AddComponentAndInitialize<Control>();
            var inner = (Control)label.Mount("UnityText");

            // Marking all children internal and then clearing only the panel leaves outer false
            // and inner true, so SetInternal on the panel does not reach its children.
            setter.SetAllChildInternal(panel, true);
            setter.SetInternal(panel, false);
            Assert.Equal(new[] { false, true }, new[] { outer.IsInternalControl, inner.IsInternalControl });
            // A GameObject with no control on it cannot be marked and throws
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => setter.SetInternal(decor, true));
        }
    }
}
