/*
 * These tests drive the sequence runtime through the shared SequenceControl.singleton and a
 * SequenceMgr, with objects, tracks and keys built by the SequenceScene helpers. Each test starts
 * with Init, which clears the singleton's scenes and XML cache, passes in the track and record
 * controller assemblies, and makes a manager "mgr" of 20 frames current. The tests cover lookup of
 * types by name, sampling frames onto transforms, editing keys, changes from several tracks adding
 * up, recording, XML and byte round trips, and undo. Load binds each sequence to its object
 * through the adapter, so tests call it after Add and before sampling.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NS_Sequence;
using SequenceExtension;
using UnityEngine;
using Xunit;
using static Tests.NSSequence.SequenceScene;

namespace Tests.NSSequence
{
    public class NSSequenceTests
    {
        [Fact]
        public void InitFindsExtensionTypesByNameAndLoadsThroughTheHostsAdapter()
        {
            SequenceMgr mgr = Init();
            // The factories build instances from a class name found in the assemblies Init was
            // given, and give null for a name none of them declares.
            Assert.IsType<SequenceTrack_Location>(SequenceTrackFactory.CreateTrack("SequenceTrack_Location"));
            Assert.IsType<Track_KeyFrame_Hide>(KeyFrameFactory.CreateKeyFrame("Track_KeyFrame_Hide"));
            Assert.IsType<SequenceTrack_PlayAudio>(SequenceTrackFactory.CreateTrack("SequenceTrack_PlayAudio"));
            Assert.IsType<Track_KeyFrame_PlayRoleAudio>(KeyFrameFactory.CreateKeyFrame("Track_KeyFrame_PlayRoleAudio"));
            // This type comes from the test assembly, which Init passes as the record controller
            // extension list.
            Assert.IsType<TestRecordController>(RecordControllerFactory.CreateController("TestRecordController"));
            Assert.Null(SequenceTrackFactory.CreateTrack("SequenceTrack_Nothing"));

            // Add sets both the name and the guid to "obj", and the adapter's dictionary maps that
            // guid to the new object.
            Sequence seq = Add(mgr, "obj", Vector3.one);
            bool finished = false;
            // The callback has to be set before Load, and the assertion shows it has already run
            // with true by the time Load returns.
            mgr.delSequenceMgrLoadFinish = (ok, m) => finished = ok;
            mgr.Load();
            Assert.True(finished);
            Assert.Same(Adapter.objects["obj"], seq.gObj);

            // The edit scene takes its guid from the adapter Init is given.
            SequenceControl.singleton.Init(new SequenceAdapter { GetCurrentSceneID_ = () => "start" });
            Assert.Equal("start", SequenceControl.singleton.curEditScene.guid);
        }

        [Fact]
        public void DiscoveryKeepsOneTrackTypeAName()
        {
            Init();
            // The test assembly declares Twin.SequenceTrack_Location, a second class with the same
            // name, and the generic base SequenceTrack<T>. After the scan the name still maps to
            // one type, no generic type is listed, and CreateTrack still returns the type found
            // first.
            SequenceTrackFactory.AddExtensions(new List<Assembly> { typeof(NSSequenceTests).Assembly });
            Assert.Single(SequenceTrackFactory.trackTypes, t => t.Name == "SequenceTrack_Location");
            Assert.DoesNotContain(SequenceTrackFactory.trackTypes, t => t.IsGenericType);
            Assert.IsType<SequenceTrack_Location>(SequenceTrackFactory.CreateTrack("SequenceTrack_Location"));
        }

        [Fact]
        public void SampledFramePosesTheObject()
        {
            SequenceMgr mgr = Init();
            Sequence seq = Cube(mgr);
            Transform t = seq.gObj.transform;

            // Frame 5 is halfway between the keys at 0 and 10. Location goes from (0,0,0) to
            // (10,0,0), giving (5,0,0), which replaces the start position (1,2,3) rather than
            // adding to it. Scale goes from 1 to 3, giving 2, and rotation from 0° to 90°, giving
            // 45°.
            mgr.SampleFrame(5);
            Near(new Vector3(5, 0, 0), t.position);
            Near(new Vector3(2, 2, 2), t.localScale);
            // The angle is compared to two decimal places.
            Assert.Equal(45f, Quaternion.Angle(Quaternion.identity, t.rotation), 2);
            Assert.True(seq.gObj.activeSelf);
            mgr.SampleFrame(4);
            Assert.False(seq.gObj.activeSelf);
        }

        // The editor's key moves and removal: keys moved onto frames the moved keys leave keep their values, a key moved
        // past its neighbour leaves the list in frame order, and a removal skips a requested frame that has no key.
        [Fact]
        public void MovedKeysKeepTheirValuesAndOrder()
        {
            SequenceMgr mgr = Init();
            Sequence seq = Add(mgr, "ball", Vector3.zero);
            mgr.Load();
            SequenceTrackBase loc = Track(seq, "SequenceTrack_Location");
            for (int f = 1; f <= 3; f++) Key(loc, f, new Vector3(f, 0, 0));
            // Keys 1,2,3 hold x = 1,2,3. Shifting frames 1 and 2 by one gives 2 and 3, so the old
            // key at 3 is replaced, and the keys at 2 and 3 carry the moved values 1 and 2.
            loc.MoveFrames(new List<int> { 1, 2 }, 1);
            Assert.Equal(new[] { 2, 3 }, loc.listKeyFrame.Select(k => k.keyframe));
            Assert.Equal(new[] { 1f, 2f }, loc.listKeyFrame.Select(k => ((Track_KeyFrame_Vector3)k).data.x));
            // The key at 2 moves by 5 to frame 7, past the key at 3, and the list stays sorted as
            // {3,7}.
            loc.MoveFrames(new List<int> { 2 }, 5);
            Assert.Equal(new[] { 3, 7 }, loc.listKeyFrame.Select(k => k.keyframe));
            // Frame 5 has no key, so only the key at 3 is removed.
            loc.RemoveKeyFrames(new List<int> { 3, 5 });
            Assert.Equal(new[] { 7 }, loc.listKeyFrame.Select(k => k.keyframe));
        }

        [Fact]
        public void ChangesOfOneTypeFromSeveralTracksAddUp()
        {
            SequenceMgr mgr = Init();
            Sequence seq = Cube(mgr);
            // A second position change, as 066's animation track adds its own.
            var other = new ChangeBase { offset = new Vector3(0, 1, 0), mType = ManagerType.MANAGER_POSITION };
            // The extra change joins the sequence's position manager, which sums the offsets: at
            // frame 5, (5,0,0) + (0,1,0) gives (5,1,0).
            seq.ChangeFindOwnManager(other);

            mgr.SampleFrame(5);
            Near(new Vector3(5, 1, 0), seq.gObj.transform.position);
            // The location track's own share of where the object is now.
            Near(new Vector3(5, 0, 0), ((Track_KeyFrame_Vector3)seq.GetTrack("SequenceTrack_Location").GetValueToSet()).data);
            // Once the location track's change is dropped and the changes are refreshed, only
            // (0,1,0) is left on top of the origin (1,2,3), giving (1,3,3).
            seq.ClearChangeManagerRef(seq.GetTrack("SequenceTrack_Location"));
            seq.RefreshChange();
            Near(new Vector3(1, 3, 3), seq.gObj.transform.position);
        }

        [Fact]
        public void RecordingKeysTheMotionWithinToleranceAndPutsTheObjectBack()
        {
            SequenceMgr mgr = Init();
            Sequence seq = Add(mgr, "rec", Vector3.zero);
            mgr.Load();
            SequenceTrackBase loc = Track(seq, "SequenceTrack_Location");
            // A key at frame 30, beyond the recorded frames, lets the test check that recording
            // keeps it and that sampling does not override the controller.
            Key(loc, 30, new Vector3(100, 0, 0));

            // BeginRecord creates the controller by class name through the record controller
            // factory, and the controller's Init records itself in last.
            seq.BeginRecord("TestRecordController", 0);
            TestRecordController controller = TestRecordController.last;
            var path = new List<Vector3> { Vector3.zero };
            for (int f = 1; f <= 10; f++)
            {
                // Each singleton Update calls the controller's Update once, so ten loops give ten
                // updates. The path is x = 1..5, then y = 1..5, ending at (5,5,0).
                SequenceControl.singleton.Update();
                seq.RecordOneFrame(f);
                path.Add(seq.gObj.transform.position);
                // While recording, sampling frame 30 must leave the object where the controller
                // put it, which the next assertion checks.
                mgr.SampleFrame(30);
                Near(path[f], seq.gObj.transform.position);
            }
            // EndRecord thins the recorded frames 0..10 to keys within 0.01 of the path. The key
            // at 30 stays last, and the controller is destroyed and released.
            seq.EndRecord(10, 0.01f);

            Assert.Equal(10, controller.updates);
            Assert.True(controller.destroyed);
            Assert.Null(seq.rcController);
            // After recording, the object is back at its start position (0,0,0).
            Near(Vector3.zero, seq.gObj.transform.position);
            Assert.InRange(loc.listKeyFrame.Count, 4, 8);
            Assert.Equal(30, loc.listKeyFrame.Last().keyframe);
            // Every recorded frame, sampled from the reduced keys, has to land within the 0.01
            // tolerance given to EndRecord.
            for (int f = 0; f <= 10; f++)
            {
                mgr.SampleFrame(f);
                Assert.True((path[f] - seq.gObj.transform.position).magnitude <= 0.01f, "frame " + f);
            }
        }

        [Fact]
        public void SceneWrittenToAnXmlFileReadsBackWholeAndPlays()
        {
            SequenceMgr mgr = Init();
            Sequence seq = Cube(mgr);
            // The manager already has a default section spanning 0 to maxFrame 20, which the
            // read-back shows listed before these two.
            mgr.AddSection("intro", 2, 5);
            mgr.AddSection("outro", 12, 20);
            string file = Path.GetTempFileName();
            try
            {
                SequenceControl.singleton.SerializeSequence(file, SequenceControl.singleton.curEditScene);
                // The original object is destroyed and a new "cube" is registered, so the manager
                // read back must find its object by guid through the adapter.
                Object.DestroyImmediate(seq.gObj);
                var go = new GameObject("cube");
                Adapter.objects["cube"] = go;
                var read = new SceneSequences();
                SequenceControl.singleton.UnSerializeSequence(file, ref read);

                Assert.Equal("scene", read.guid);
                SequenceMgr back = read.listMgr.Single();
                Assert.Equal(new[] { "default:0-20", "intro:2-5", "outro:12-20" }, back.sections.Select(s => s.name + ":" + s.beginFrame + "-" + s.endFrame));
                Sequence s2 = back.listSequence.Single();
                Assert.Equal("cube", s2.guid);
                Near(new Vector3(1, 2, 3), s2.origionPosition);
                // The tracks come back in the order Cube created them, and listKeyFrame[1] of each
                // is the key at frame 10 or, for hide, at frame 6.
                Assert.Equal(new[] { "SequenceTrack_Location", "SequenceTrack_Rotation", "SequenceTrack_Scale", "SequenceTrack_Hide" }, s2.listTrack.Select(t => t.type));
                Near(new Vector3(10, 0, 0), ((Track_KeyFrame_Vector3)s2.listTrack[0].listKeyFrame[1]).data);
                Assert.Equal(90f, Quaternion.Angle(Quaternion.identity, ((Track_KeyFrame_Rotation)s2.listTrack[1].listKeyFrame[1]).Rotation), 2);
                Assert.Equal(new[] { false, true }, s2.listTrack[3].listKeyFrame.Select(k => ((Track_KeyFrame_Hide)k).bHide));

                back.Load();
                back.SampleFrame(5);
                Near(new Vector3(5, 0, 0), go.transform.position);
                Near(new Vector3(2, 2, 2), go.transform.localScale);
                Object.DestroyImmediate(go);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SaveOverwritesOnlyAnExistingSceneFile()
        {
            SequenceMgr mgr = Init();
            Cube(mgr);
            SceneSequences scene = SequenceControl.singleton.curEditScene;
            // A unique guid keeps the save file apart from any other file in the Save folder.
            scene.guid = "test-" + System.Guid.NewGuid().ToString("N");
            string file = Application.streamingAssetsPath + "/Save/" + scene.guid + ".xml";
            try
            {
                // Saving writes only when streamingAssetsPath/Save/<guid>.xml already exists, so
                // this first call creates nothing.
                SequenceControl.singleton.SaveSceneSequenceData();
                Assert.False(File.Exists(file));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "");
                // With an empty file now in place, the save fills it with the cube's four tracks.
                SequenceControl.singleton.SaveSceneSequenceData();
                var read = new SceneSequences();
                SequenceControl.singleton.UnSerializeSequence(file, ref read);
                Assert.Equal(4, read.listMgr.Single().listSequence.Single().listTrack.Count);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ManagerSavedAsXmlStringLoadsIntoAScene()
        {
            SequenceMgr mgr = Init();
            Cube(mgr);
            SceneSequences scene = SequenceControl.singleton.curEditScene;
            // SaveAllmgr puts each manager's XML into listXml, keyed by the manager's name.
            scene.SaveAllmgr();
            string xml = SequenceControl.singleton.listXml["mgr"];

            var other = new SceneSequences();
            var loaded = new SequenceMgr();
            SequenceMgr finished = null;
            // Loading fills the passed manager, hands it to the callback, makes it the scene's
            // current manager and registers it under its saved name.
            other.LoadSequenceDataByXml(xml, ref loaded, (ok, m) => finished = m);
            Assert.Same(loaded, finished);
            Assert.Same(loaded, other.curMgr);
            Assert.Same(loaded, other.GetSequenceMgrByName("mgr"));
            Assert.Equal(2, loaded.listSequence[0].GetTrack("SequenceTrack_Location").listKeyFrame.Count);
        }

        [Fact]
        public void UndoPutsBackTheManagerOfTheByteSnapshot()
        {
            SequenceMgr mgr = Init();
            Sequence seq = Cube(mgr);
            SequenceTrackBase loc = seq.GetTrack("SequenceTrack_Location");
            // The snapshot is taken before the edit, and the command's undo action restores from
            // it.
            byte[] snapshot = SequenceControl.singleton.SaveCurrentMgrToByte();
            var edit = new SequenceCommand(() =>
            {
                loc.RemoveKeyFrame(10);
                Key(loc, 5, new Vector3(50, 0, 0));
            }, () => SequenceControl.singleton.LoadMemoryMgrAsCurrentMgr(snapshot));

            edit.Execute();
            mgr.SampleFrame(5);
            Near(new Vector3(50, 0, 0), seq.gObj.transform.position);
            // Undo replaces the current manager with a new instance read from the bytes, leaving
            // it as the scene's only manager with keys {0,10} again.
            edit.Undo();

            SceneSequences scene = SequenceControl.singleton.curEditScene;
            SequenceMgr now = scene.curMgr;
            Assert.NotSame(mgr, now);
            Assert.Same(now, scene.listMgr.Single());
            Assert.Equal(new[] { 0, 10 }, now.listSequence[0].GetTrack("SequenceTrack_Location").listKeyFrame.Select(k => k.keyframe));
            // Without any Load call here, the restored manager already drives the cube's object,
            // moving it back to the interpolated (5,0,0).
            now.SampleFrame(5);
            Near(new Vector3(5, 0, 0), seq.gObj.transform.position);
        }
    }
}

namespace Tests.NSSequence.Twin
{
    // A second track of a name 116 already gives: discovery keeps the first.
    public class SequenceTrack_Location : SequenceTrack<Track_KeyFrame_Vector3>
    {
    }
}
