using System.Collections.Generic;
using System.Reflection;
using NS_Sequence;
using SequenceExtension;
using UnityEngine;

namespace Tests.NSSequence
{
    // The host's part (118's): its adapter finds objects by guid; 116 is handed in as the track extension and
    // the test assembly as the record controller extension.
    public class HostAdapter : SequenceAdapter
    {
        public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

        public override GameObject GetObjByGuid(string guid)
        {
            GameObject go;
            return guid != null && objects.TryGetValue(guid, out go) ? go : null;
        }
    }

    // Moves the recorded object one unit along x each update, then along y after five.
    public class TestRecordController : RecordController
    {
        public static TestRecordController last;
        public int updates;
        public bool destroyed;

        public override void Init(Sequence sequence)
        {
            base.Init(sequence);
            last = this;
        }

        public override void Update(double deltaTime)
        {
            updates++;
            sequence.gObj.transform.position += updates <= 5 ? Vector3.right : Vector3.up;
        }

        public override void OnDestroy()
        {
            destroyed = true;
        }
    }

    public static class SequenceScene
    {
        public static HostAdapter Adapter;
        static readonly List<GameObject> made = new List<GameObject>();

        // A fresh edited scene "scene" with one manager "mgr" (maxFrame 20) as its current one.
        public static SequenceMgr Init()
        {
            foreach (GameObject go in made) Object.DestroyImmediate(go);
            made.Clear();
            Adapter = new HostAdapter();
            SequenceControl control = SequenceControl.singleton;
            control.listScene.Clear();
            control.listXml.Clear();
            control.isUndo = false;
            control.Init(Adapter, new List<Assembly> { typeof(SequenceTrack_Location).Assembly },
                new List<Assembly> { typeof(SequenceScene).Assembly });
            control.curEditScene.guid = "scene";
            var mgr = new SequenceMgr { name = "mgr", maxFrame = 20 };
            control.curEditScene.RefreshOneSequenceMgr(mgr);
            control.curEditScene.curMgr = mgr;
            return mgr;
        }

        // A sequence of the manager on a new object at position; call mgr.Load() after adding them all.
        public static Sequence Add(SequenceMgr mgr, string name, Vector3 position)
        {
            var go = new GameObject(name);
            go.transform.position = position;
            made.Add(go);
            Adapter.objects[name] = go;
            Sequence seq = mgr.CreateNewSequence();
            seq.name = seq.guid = name;
            return seq;
        }

        public static SequenceTrackBase Track(Sequence seq, string type)
        {
            bool bNew = true;
            return seq.CreateTrack(type, ref bNew);
        }

        public static void Key(SequenceTrackBase track, int frame, Vector3 value)
        {
            var key = (Track_KeyFrame_Vector3)track.CreateKeyFrame();
            key.keyframe = frame;
            key.data = value;
            track.AddKeyFrame(key);
        }

        public static void Key(SequenceTrackBase track, int frame, Quaternion value)
        {
            var key = (Track_KeyFrame_Rotation)track.CreateKeyFrame();
            key.keyframe = frame;
            key.Rotation = value;
            track.AddKeyFrame(key);
        }

        public static void Key(SequenceTrackBase track, int frame, bool hide)
        {
            var key = (Track_KeyFrame_Hide)track.CreateKeyFrame();
            key.keyframe = frame;
            key.bHide = hide;
            track.AddKeyFrame(key);
        }

        // One object "cube" at (1,2,3): location 0:(0,0,0) 10:(10,0,0); rotation 0:identity 10:90° about y;
        // scale 0:(1,1,1) 10:(3,3,3); hide 4:false 6:true.
        public static Sequence Cube(SequenceMgr mgr)
        {
            Sequence seq = Add(mgr, "cube", new Vector3(1, 2, 3));
            mgr.Load();
            SequenceTrackBase loc = Track(seq, "SequenceTrack_Location");
            Key(loc, 0, Vector3.zero);
            Key(loc, 10, new Vector3(10, 0, 0));
            SequenceTrackBase rot = Track(seq, "SequenceTrack_Rotation");
            Key(rot, 0, Quaternion.identity);
            Key(rot, 10, Quaternion.Euler(0, 90, 0));
            SequenceTrackBase scale = Track(seq, "SequenceTrack_Scale");
            Key(scale, 0, Vector3.one);
            Key(scale, 10, new Vector3(3, 3, 3));
            SequenceTrackBase hide = Track(seq, "SequenceTrack_Hide");
            Key(hide, 4, false);
            Key(hide, 6, true);
            return seq;
        }

        public static void Near(Vector3 expected, Vector3 actual)
        {
            Xunit.Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
        }
    }
}
