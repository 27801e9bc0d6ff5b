using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GarreLor;
using NS_Sequence;
using SequenceExtension;
using UnityEngine;

namespace Tests.NSSequence
{
    // The host's part (118's): its adapter finds objects by guid and loads clips through 151's resource factory; the
    // track extensions (116, 066, 070, 117) are handed in, and the test assembly as the record controller extension.
    public class HostAdapter : SequenceAdapter
    {
        public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

        public override GameObject GetObjByGuid(string guid)
        {
            GameObject go;
            return guid != null && objects.TryGetValue(guid, out go) ? go : null;
        }

        public override object GetAnimationResourceByGuid(string guid, string type, Action<object> LoadFinish = null)
        {
            return Load(LoaderResType.RES_ANIMATION, guid, LoadFinish);
        }

        public override object GetAudioResourceByGuid(string guid, string type, Action<object> LoadFinish = null)
        {
            return Load(LoaderResType.Audio_Extend, guid, LoadFinish);
        }

        static object Load(LoaderResType type, string guid, Action<object> LoadFinish)
        {
            ResFactory.Instance.GetAssetFile(guid, data =>
            {
                if (string.IsNullOrEmpty(data.Error))
                    ResFactory.Instance.LoadRes(type, guid, loaded => LoadFinish(loaded.Get()));
                else
                    LoadFinish(null);
            });
            return null;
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
            foreach (GameObject go in made) if (go) UnityEngine.Object.DestroyImmediate(go);
            made.Clear();
            Adapter = new HostAdapter();
            SequenceControl control = SequenceControl.singleton;
            control.listScene.Clear();
            control.listXml.Clear();
            control.isUndo = false;
            control.Init(Adapter, new List<Assembly> { typeof(SequenceTrack_Location).Assembly, typeof(SequenceTrack_PlayAnimation).Assembly,
                typeof(SequenceTrack_PlayAudio).Assembly, typeof(Track_KeyFrame_PlayRoleAudio).Assembly },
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

        // 151's resource factory working offline on local files (id, path, id, path...), as a host may set it up. A fresh
        // factory: the scene is cleared first; tests using it clear the scene again when done.
        public static void OfflineResources(params string[] idAndFile)
        {
            PlayerLoopRunner.ClearScene();
            ResFactory.Instance.Init("localhost/cs", "http://localhost/res", TempFile("cache/", null), true, "seqtests");
            var res = new Dictionary<string, LocalRes>();
            for (int i = 0; i + 1 < idAndFile.Length; i += 2)
                res[idAndFile[i]] = new LocalRes(idAndFile[i], idAndFile[i + 1], Path.GetFileName(idAndFile[i + 1]));
            ResFactory.Instance.InitLocalRes(res);
        }

        // A file (or, with no data, a folder path) in a fresh temporary folder.
        public static string TempFile(string name, byte[] data)
        {
            string path = Path.Combine(Path.GetTempPath(), "seq-tests-" + Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (data != null) File.WriteAllBytes(path, data);
            return path;
        }

        // A silent 16-bit mono WAV at 8 kHz.
        public static byte[] Wav(float seconds)
        {
            int samples = (int)(seconds * 8000);
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(System.Text.Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write(System.Text.Encoding.ASCII.GetBytes("data")); w.Write(samples * 2); w.Write(new byte[samples * 2]);
            return ms.ToArray();
        }

        // Frames until done, with the host's SequenceControl.Update each frame (118 calls it in FixedUpdate).
        public static bool Frames(Func<bool> done, int max = 300)
        {
            for (int i = 0; i < max && !done(); i++)
            {
                PlayerLoopRunner.RunFrame();
                SequenceControl.singleton.Update();
            }
            return done();
        }

        // Frames until done, waiting up to 20 s of real time: resources load on worker threads.
        public static bool Wait(Func<bool> done)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 20)
            {
                PlayerLoopRunner.RunFrame();
                SequenceControl.singleton.Update();
                System.Threading.Thread.Sleep(2);
            }
            return done();
        }

        public static void Near(Vector3 expected, Vector3 actual)
        {
            Xunit.Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
        }
    }
}
