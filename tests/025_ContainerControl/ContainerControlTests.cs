/*
 * Checks the container control with a scene manager kept in memory. It maps GUIDs to game objects,
 * answers lookups by GUID and records every hierarchy change, so the tests can see which children
 * a container saves and how it re-parents them on load. Before each test the constructor clears
 * the scene and rebuilds the dependency container. That container gets this scene manager plus the
 * runtime from the image-control tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common;
using Common._3dpControl;
using ContainerControl;
using MeldeLor.UI;
using UnityEngine;
using Xunit;

namespace Tests.ContainerControlTests
{
    /// <summary>The designer shell's scene nodes, by which containers record and link their children.</summary>
    public class ShellSceneManager : ISceneManager
    {
        /// <summary>
        /// Only objects registered through Add are known by GUID. GetGuid and FindSceneNode both
        /// read this dictionary.
        /// </summary>
        public readonly Dictionary<string, GameObject> Nodes = new Dictionary<string, GameObject>();
        /// <summary>
        /// Holds, in order, each child that the host reports as re-parented.
        /// </summary>
        public readonly List<GameObject> Changed = new List<GameObject>();

        public event SceneNodeDeletedEventHandle SceneNodeDeleteEvent;
        public event HierarchyChangedEventHandle HierarchyChangedEvent;
        public Camera EditorCamera { get; set; }

        public string Add(GameObject go)
        {
            // Each call makes a fresh GUID, so adding one object twice gives two keys.
            var guid = Guid.NewGuid().ToString();
            Nodes[guid] = go;
            return guid;
        }

        public string CreateSceneNode(string buildParam, Action<GameObject, string> createFinished) { throw new NotSupportedException(); }
        /// <summary>
        /// The parent is ignored: a child is found by GUID anywhere in the dictionary.
        /// </summary>
        public GameObject FindSceneNode(GameObject parent, string childGuid) { return Nodes.ContainsKey(childGuid) ? Nodes[childGuid] : null; }
        /// <summary>
        /// A linear search that gives null for objects never added. The save step relies on this to
        /// leave such children out.
        /// </summary>
        public string GetGuid(GameObject gameObject) { return Nodes.Where(n => n.Value == gameObject).Select(n => n.Key).FirstOrDefault(); }
        public void SetGameObjectOrder(GameObject go, int index) { }
        public Camera FindCamera(string guid) { return null; }
        public void RemoveSceneNode(GameObject gameObject) { }
        public bool IsBelongToNested3dp(GameObject gameObject) { return false; }
        public void SetHierarchy(GameObject parent, GameObject child, bool worldPositionStays = true) { child.transform.SetParent(parent.transform, worldPositionStays); }
        public void HierarchyChanged(GameObject parent, GameObject child) { Changed.Add(child); }
    }

    [Collection("Designer")]
    public class ContainerControlTests
    {
        private readonly ShellSceneManager _scene = new ShellSceneManager();

        public ContainerControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(global::ContainerControl.ContainerControl);
            DependencyInjection.Build(b =>
            {
                b.RegisterInstance(new Tests.ImageControlTests.ShellRuntime()).As<IRuntime>();
                b.RegisterInstance(_scene).As<ISceneManager>();
            });
        }

        [Fact]
        public void ContainerIsAnImageControlSkinnedFromItsPack()
        {
            // Creating by the registered name gives the container type.
            var container = (global::ContainerControl.ContainerControl)Control.Create("ContainerControl");
            Assert.Same(container.GetComponent<global::ImageControl.ImageControl>(), container.UnityImage);
            Assert.Equal("容器", DependencyInjection.Container.ResolveKeyed<IControlInfo>("ContainerInfo").ControlName);
            new ContainerSkinSuite().ApplyNewSkin(container.gameObject);
            // The identifier is the skin pack id, a slash, and the skin's asset name.
            Assert.Equal("db9ab19e-9419-49e7-87de-eac8473db018/" + ContainerSkinDefine.AssetName, container.UnityImage.ImageSource.Identifier);
        }

        [Fact]
        public void SavedChildrenAreLinkedBackOnceWithTheirLoadedLayout()
        {
            var container = (global::ContainerControl.ContainerControl)Control.Create("ContainerControl");
            container.transform.localPosition = new Vector3(100, 0, 0);
            var child = Control.Create("ImageControl");
            var unknown = Control.Create("ImageControl");
            // There are three children. One control the scene knows, one control it does not, and
            // one plain object the scene knows but which has no control.
            var plain = new GameObject("Plain", typeof(RectTransform));
            foreach (var go in new[] { child.gameObject, unknown.gameObject, plain })
                go.transform.SetParent(container.transform, false);
            var guid = _scene.Add(child.gameObject);
            _scene.Add(plain);

            // Saving records the GUID of each direct child control the scene knows, and only those.
            container.Child.Add(new global::ContainerControl.ContainerControl.ContainerChildInfo("stale", new ControlLayout()));
            container.OnSerialize();
            Assert.Equal(new[] { guid }, container.Child.Select(c => c.Guid));

            // Loading: the child comes back at the scene's root with its saved layout, and the host links after the load.
            child.gameObject.transform.SetParent(null, false);
            // The child is moved to the root at (5, 6), and Link must keep that position.
            child.gameObject.transform.localPosition = new Vector3(5, 6, 0);
            ((Control)child).ControlLayout = ((Control)child).ControlLayout;
            var links = DependencyInjection.Container.Resolve<IContainerLinkChildren>();
            // Link re-parents the saved child under the container with its local position kept. It
            // reports just that one change to the scene and empties the container's child list.
            links.Link();
            Assert.Same(container.transform, child.gameObject.transform.parent);
            Assert.Equal(new Vector3(5, 6, 0), child.gameObject.transform.localPosition);
            Assert.Equal(new[] { child.gameObject }, _scene.Changed);
            Assert.Empty(container.Child);

            child.gameObject.transform.SetParent(null, false);
            // The list is now empty, so a second Link re-parents nothing and the child stays at
            // the root.
            links.Link();
            Assert.Null(child.gameObject.transform.parent);
        }
    }
}
