/*
 * Checks the extension tracks: location, scale and rotation interpolate between keys while played
 * frame by frame or sampled, and merging drops keys the remaining ones predict within a tolerance.
 * It also checks that hide keys toggle the object and that keyframe fields carry the ShowUI and
 * DragInfo attributes the editor reads. All tests use the SequenceScene helpers and Cube, as the
 * core tests do.
 */
using System.Linq;
using System.Reflection;
using NS_Sequence;
using SequenceExtension;
using UnityEngine;
using Xunit;
using static Tests.NSSequence.SequenceScene;

namespace Tests.SequenceExtension
{
    public class SequenceExtensionTests
    {
        [Fact]
        public void PlayedFramesMoveTurnAndScaleTheObjectBetweenKeys()
        {
            SequenceMgr mgr = Init();
            Sequence seq = Cube(mgr);
            Transform t = seq.gObj.transform;
            // Play starts with BeginPlay, then PlayFrame advances one frame per call. At frame 7
            // of Cube's 0 to 10 span, position is (7,0,0), scale is 2.4 and rotation is 70 percent
            // of the way to 90 degrees.
            seq.BeginPlay(0);
            for (int f = 0; f <= 7; f++)
                seq.PlayFrame(f);
            Near(new Vector3(7, 0, 0), t.position);
            Near(new Vector3(2.4f, 2.4f, 2.4f), t.localScale);
            Assert.True(Quaternion.Angle(Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(0, 90, 0), 0.7f), t.rotation) < 0.01f);
        }

        [Fact]
        public void KeysInterpolateOnlyBetweenTwoKeysAndHoldTheLastKey()
        {
            SequenceMgr mgr = Init();
            Sequence seq = Add(mgr, "ball", new Vector3(1, 2, 3));
            mgr.Load();
            SequenceTrackBase loc = Track(seq, "SequenceTrack_Location");
            // Keys are added out of order (20, 2, 10); the checks below hold only because the
            // track ends up with them sorted by frame.
            Key(loc, 20, Vector3.zero);
            Key(loc, 2, new Vector3(2, 0, 0));
            Key(loc, 10, new Vector3(10, 0, 0));
            Transform t = seq.gObj.transform;

            seq.BeginPlay(0);
            for (int f = 0; f <= 30; f++)
            {
                seq.PlayFrame(f);
                // Frame 1 lies before the first key at 2, so the object stays at its start
                // (1,2,3). Frame 6 is halfway from 2 to 10, giving 6. Frame 12 is a fifth of the
                // way from x 10 at frame 10 to x 0 at frame 20, giving 8.
                if (f == 1) Near(new Vector3(1, 2, 3), t.position);
                if (f == 6) Near(new Vector3(6, 0, 0), t.position);
                if (f == 12) Near(new Vector3(8, 0, 0), t.position);
            }
            Near(Vector3.zero, t.position);

            // Sampling outside the keys leaves the object in place. Frame 0 keeps the zero that
            // play ended on, and frame 25, after the last key, keeps the (5,0,0) set by frame 15,
            // which is halfway from 10 to 0.
            mgr.SampleFrame(0);
            Near(Vector3.zero, t.position);
            mgr.SampleFrame(15);
            Near(new Vector3(5, 0, 0), t.position);
            mgr.SampleFrame(25);
            Near(new Vector3(5, 0, 0), t.position);
        }

        [Fact]
        public void MergeDropsKeysTheOthersPredictWithinTolerance()
        {
            SequenceMgr mgr = Init();
            Sequence seq = Add(mgr, "box", Vector3.zero);
            mgr.Load();
            SequenceTrackBase scale = Track(seq, "SequenceTrack_Scale");
            SequenceTrackBase rot = Track(seq, "SequenceTrack_Rotation");
            for (int f = 0; f <= 10; f++)
            {
                // Scale grows 0.1 per frame, with a 0.005 bump at frame 4 inside the 0.01
                // tolerance and a 0.5 bump at frame 7 outside it. Rotation goes 3 degrees a frame,
                // except 40 instead of 21 at frame 7.
                float bump = f == 4 ? 0.005f : f == 7 ? 0.5f : 0f;
                Key(scale, f, Vector3.one * (1 + f * 0.1f + bump));
                Key(rot, f, Quaternion.Euler(0, f == 7 ? 40 : f * 3, 0));
            }
            scale.MergeKeyframe(0, 0.01f);
            rot.MergeKeyframe(0, 0.5f);
            // The first and last keys stay. Frame 4 goes because its neighbours predict it within
            // tolerance, and frame 7 stays in both tracks.
            Assert.DoesNotContain(4, scale.listKeyFrame.Select(k => k.keyframe));
            Assert.Contains(7, scale.listKeyFrame.Select(k => k.keyframe));
            Assert.Equal(new[] { 0, 10 }, new[] { scale.listKeyFrame.First().keyframe, scale.listKeyFrame.Last().keyframe });
            Assert.Contains(7, rot.listKeyFrame.Select(k => k.keyframe));
            Assert.True(rot.listKeyFrame.Count < 8, "rotation keys " + rot.listKeyFrame.Count);
        }

        [Fact]
        public void HideKeysShowAndHideAtTheirFramesOnly()
        {
            SequenceMgr mgr = Init();
            Sequence seq = Cube(mgr);
            GameObject go = seq.gObj;
            seq.BeginPlay(0);
            // Played through frame 5 the object is hidden, and playing frame 6 shows it again.
            for (int f = 0; f <= 5; f++)
                seq.PlayFrame(f);
            Assert.False(go.activeSelf);
            seq.PlayFrame(6);
            Assert.True(go.activeSelf);

            mgr.SampleFrame(4);
            Assert.False(go.activeSelf);
            mgr.SampleFrame(5);
            Assert.False(go.activeSelf);
            // With isUndo set, sampling frame 6 leaves the object hidden; removing the hide track
            // afterwards makes it active again.
            SequenceControl.singleton.isUndo = true;
            mgr.SampleFrame(6);
            Assert.False(go.activeSelf);
            SequenceControl.singleton.isUndo = false;
            seq.RemoveTrack(seq.GetTrack("SequenceTrack_Hide"));
            Assert.True(go.activeSelf);
        }

        [Fact]
        public void KeyframeFieldsAreMarkedForTheEditor()
        {
            Init();
            foreach (string track in new[] { "SequenceTrack_Location", "SequenceTrack_Rotation", "SequenceTrack_Scale", "SequenceTrack_Hide" })
            {
                // Each track's keyframe type exposes exactly one public field marked for the
                // editor.
                FieldInfo[] shown = SequenceTrackFactory.CreateTrack(track).GetKeyFrameType().GetFields()
                    .Where(f => f.IsDefined(typeof(ShowUIAttribute), true)).ToArray();
                Assert.Single(shown);
            }
            var hide = (ShowUIAttribute)typeof(Track_KeyFrame_Hide).GetField("bHide").GetCustomAttributes(typeof(ShowUIAttribute), true).Single();
            Assert.True(hide.bSingle);
            var test = (ShowUIAttribute)typeof(Track_KeyFrame_Test).GetField("events").GetCustomAttributes(typeof(ShowUIAttribute), true).Single();
            Assert.Equal(Style.Dropdown, test.style);
            Assert.Equal("eventName", test.SelItem);
            // The drag attributes may sit on several members of Track_KeyFrame_Test2; together
            // they must set all four flags.
            var drag = typeof(Track_KeyFrame_Test2).GetMembers().SelectMany(m => m.GetCustomAttributes(typeof(DragInfoAttribute), true).Cast<DragInfoAttribute>()).ToList();
            Assert.Equal(new[] { true, true, true, true }, new[] { drag.Any(d => d.bGuid), drag.Any(d => d.bObj), drag.Any(d => d.bName), drag.Any(d => d.bLength) });
        }
    }
}
