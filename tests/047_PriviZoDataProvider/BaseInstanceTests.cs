/*
 * Checks the wrapper that ties a scene object to its serialisable data record. SyncData copies the
 * root's local position, rotation and scale into the record, and also its size when the root has a
 * RectTransform. Create places the root under a parent without changing its local placement, and
 * Destroy removes it once a frame has run. The serialiser's marker attributes sit on the record
 * type and on the Root property. The tests share the "EngineFrames" xUnit collection, so they run
 * one after another with the other classes in that collection, never alongside them.
 */
using System.Reflection;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using UnityEngine;
using Xunit;

namespace Tests.PriviZo.DataProvider
{
    [Collection("EngineFrames")]
    public class BaseInstanceTests
    {
        /// <summary>
        /// A record whose Version field shows which adapter ran last, so the test can see that a
        /// call through ICompatible reaches the override.
        /// </summary>
        private class VideoData : BaseData
        {
            public int Version = 1;
            public override void ForwardAdapt() { Version = 2; }
            public override void BackwardAdapt() { Version = 1; }
        }

        [Fact]
        public void SyncDataCopiesPlacementAndRectSize()
        {
            var root = new GameObject("Item", typeof(RectTransform));
            var rt = (RectTransform)root.transform;
            rt.sizeDelta = new Vector2(320, 180);
            root.transform.localPosition = new Vector3(1, 2, 3);
            root.transform.localEulerAngles = new Vector3(0, 90, 0);
            root.transform.localScale = new Vector3(2, 2, 2);
            var item = new BaseInstance { Root = root, Data = new BaseData() };
            item.SyncData();
            Assert.Equal(new Vector3(1, 2, 3), item.Data.LocalPosition);
            // Euler angles pass through a quaternion and come back only approximately, so y is
            // compared to 3 decimal places.
            Assert.Equal(90f, item.Data.LocalRotation.y, 3);
            Assert.Equal(new Vector3(2, 2, 2), item.Data.LocalScale);
            Assert.Equal(320f, item.Data.Width);
            Assert.Equal(180f, item.Data.Height);
            Object.DestroyImmediate(root);
        }

        [Fact]
        public void SyncDataWithoutRectKeepsSizeAndWithoutRootDoesNothing()
        {
            var data = new BaseData { Width = 5 };
            // With no Root, SyncData leaves the record untouched, so LocalScale keeps its initial
            // value of one.
            new BaseInstance { Data = data }.SyncData();
            Assert.Equal(Vector3.one, data.LocalScale);
            var root = new GameObject("Plain");
            root.transform.localPosition = Vector3.up;
            // A plain Transform gives a placement but no size, so the position is copied and Width
            // stays 5.
            new BaseInstance { Root = root, Data = data }.SyncData();
            Assert.Equal(Vector3.up, data.LocalPosition);
            Assert.Equal(5f, data.Width);
            Object.DestroyImmediate(root);
        }

        [Fact]
        public void CreateKeepsLocalPlacementUnderParentAndDestroyRemovesRoot()
        {
            var parent = new GameObject("Parent");
            parent.transform.position = new Vector3(10, 0, 0);
            var root = new GameObject("Item");
            root.transform.localPosition = new Vector3(1, 0, 0);
            var item = new BaseInstance { Root = root };
            // The parent sits at x 10, yet the local x stays 1 after Create (world x 11), so the
            // root is parented with its local values kept.
            item.Create(parent);
            Assert.Same(parent.transform, root.transform.parent);
            Assert.Equal(new Vector3(1, 0, 0), root.transform.localPosition);
            item.Destroy();
            // The root is gone only after a frame runs; Unity's == treats a destroyed object as
            // null, which is why the check uses == and not Assert.Null.
            PlayerLoopRunner.RunFrames(1);
            Assert.True(item.Root == null);
            Object.DestroyImmediate(parent);
        }

        [Fact]
        public void MarkersAndAdaptersServeTheSerialiser()
        {
            Assert.NotNull(typeof(BaseData).GetCustomAttribute<DataStructAttribute>());
            Assert.NotNull(typeof(BaseInstance).GetProperty("Root").GetCustomAttribute<RegardlessAttribute>());
            ICompatible data = new VideoData();
            data.ForwardAdapt();
            Assert.Equal(2, ((VideoData)data).Version);
            // The base record's Clone gives null.
            Assert.Null(new BaseData().Clone());
        }
    }
}
