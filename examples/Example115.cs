using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GarreLor;
using NS_Sequence;
using SequenceExtension;
using SequencePlayer;
using UnityEngine;

namespace Examples
{
    // mono out/Examples.exe 115 [MODE] [frames=N] [begin=F] [order=A,B] [sample=F] [pause=F] [resume=N] [stop=F]
    //     [section:NAME=B-E]... [OBJ.]TRACK@FRAME=VALUE[;FIELD=VALUE]... [record=B-E:dx,dy,dz[:dx,dy,dz]]
    //     [res:ID=FILE]... [role:OBJ=ROLE.xml]...
    // Does 118's part: hands 115 the loaded *SequenceExtension assemblies, authors a sequence manager (one sequence
    // an object, default object Cube) with the tracks and keys given, writes it to XML and loads it back (as 118
    // loads a scene's sequences), then plays it through 119's player (MODE: mgr [default], sequence=OBJ,
    // section=NAME, scene), printing each object per sequence frame; pause and stop act at those frames, resume N
    // engine frames after the pause (in scene mode through 118's SceneSequencePlayerAdapter, the host's controls).
    // Then it records the first object moving by dx,dy,dz a frame (turning to the second step halfway; keys
    // merged within 0.01), undoes that from the byte
    // snapshot, and saves the scene to streamingAssets/Save/<scene>.xml and reads it back.
    // TRACK: a short name below, or a track type's name; VALUE goes to the keyframe's [DragInfo(bGuid)] field
    // (a dropped resource) if it has one, else its first [ShowUI] field (Vector3 "x,y,z", rotation as Euler
    // angles "x,y,z", bool, number, text). Hide keys: bHide is handed to SetActive, so false hides. res:ID=FILE
    // registers a file as resource ID with 151's resource factory (offline): anim keys take the ID of an asset
    // bundle holding a NAME.anim ("length: SECONDS"), audio keys the ID of a .wav/.ogg file. role:OBJ=ROLE.xml makes OBJ
    // a role that 075 builds from its role XML (its resources by id, registered with res:), for 117's tracks (roleanim,
    // morph, voice); a role is printed with its body clip and time, and the face clip on the hidden copy of it.
    public static class Example115
    {
        static readonly Dictionary<string, string> Tracks = new Dictionary<string, string>
        {
            { "loc", "SequenceTrack_Location" },
            { "rot", "SequenceTrack_Rotation" },
            { "scale", "SequenceTrack_Scale" },
            { "hide", "SequenceTrack_Hide" },
            { "anim", "SequenceTrack_PlayAnimation" },
            { "audio", "SequenceTrack_PlayAudio" },
            { "roleanim", "SequenceTrack_PlayRoleAnim" },
            { "morph", "SequenceTrack_PlayMorphAnim" },
            { "voice", "SequenceTrack_PlayRoleAudio" },
        };

        const string SceneId = "DemoScene";
        static readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();

        // The host's adapter, as 118's: objects by guid (here their name), clips through 151's resource factory.
        class Adapter : SequenceAdapter
        {
            public override GameObject GetObjByGuid(string guid)
            {
                GameObject go;
                return Objects.TryGetValue(guid, out go) ? go : null;
            }

            public override object GetAnimationResourceByGuid(string guid, string type, Action<object> LoadFinish = null)
            {
                return Load(LoaderResType.Animation, guid, LoadFinish);
            }

            public override object GetAudioResourceByGuid(string guid, string type, Action<object> LoadFinish = null)
            {
                return Load(LoaderResType.AudioClip, guid, LoadFinish);
            }

            static object Load(LoaderResType type, string guid, Action<object> LoadFinish)
            {
                ResFactory.Instance.GetAssetFile(guid, data =>
                {
                    if (LoadFinish == null) return;
                    if (string.IsNullOrEmpty(data.Error))
                        ResFactory.Instance.LoadRes(type, guid, loaded => LoadFinish(loaded.Get()));
                    else
                        LoadFinish(null);
                });
                return null;
            }
        }

        // Stands for 118's FixedUpdate (SequenceControl.Update) and prints what the player did this step.
        class Printer : MonoBehaviour
        {
            public Func<int> runFrame;
            public Action<int> onFrame;
            void FixedUpdate()
            {
                SequenceControl.singleton.Update();
                int frame = runFrame();
                if (frame >= 0) onFrame(frame);
            }
        }

        public static int Run(string[] args)
        {
            var opt = args.Select(a => a == "scene" ? "scene=" : a).Where(a => a.Contains("=") && !a.Contains("@") && !a.StartsWith("section:") && !a.StartsWith("res:") && !a.StartsWith("role:"))
                .Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(a => a[0], a => a[1]);
            int frames = Int(opt, "frames", 60);

            // Resources (clips) come from files registered with the resource factory, working offline.
            var res = args.Where(a => a.StartsWith("res:")).Select(a => a.Substring(4).Split(new[] { '=' }, 2))
                .ToDictionary(a => a[0], a => new LocalRes(a[0], Path.GetFullPath(a[1]), Path.GetFileName(a[1])));
            ResFactory.Instance.Init("localhost/cs", "http://localhost/res", Path.Combine(Path.GetTempPath(), "example115-cache"), true);
            ResFactory.Instance.InitLocalRes(res);

            // The player loads every assembly of its folder; 118 hands over those named *SequenceExtension*.
            string dir = Path.GetDirectoryName(typeof(Example115).Assembly.Location);
            foreach (string file in Directory.GetFiles(dir, "*Sequen*.dll"))
                Assembly.Load(AssemblyName.GetAssemblyName(file));
            var all = AppDomain.CurrentDomain.GetAssemblies();
            SequenceControl.singleton.Init(new Adapter(),
                all.Where(x => x.FullName.Contains("SequenceExtension")).ToList(),
                all.Where(x => x.FullName.Contains("RecordControllerExtension")).ToList());
            foreach (Type t in SequenceTrackFactory.trackTypes)
                Console.WriteLine("track {0} ({1}): {2}", t.Name, t.Assembly.GetName().Name, Fields(SequenceTrackFactory.CreateTrack(t.Name).GetKeyFrameType()));

            SceneSequences scene = SequenceControl.singleton.curEditScene;
            scene.guid = SceneId;
            var mgr = new SequenceMgr { name = "Demo", maxFrame = frames };
            scene.RefreshOneSequenceMgr(mgr);
            scene.curMgr = mgr;
            foreach (string a in args.Where(a => a.StartsWith("section:")))
            {
                string[] s = a.Substring(8).Split('=', '-');
                mgr.AddSection(s[0], int.Parse(s[1]), int.Parse(s[2]));
            }

            var keys = args.Where(a => a.Contains("@")).ToList();
            foreach (string obj in keys.Select(k => ObjectOf(k)).Distinct().DefaultIfEmpty("Cube"))
            {
                string role = args.Where(a => a.StartsWith("role:" + obj + "=")).Select(a => a.Substring(a.IndexOf('=') + 1)).FirstOrDefault();
                Objects[obj] = role == null ? new GameObject(obj) : LoadRole(role);
                if (Objects[obj] == null) return 1;
                Sequence seq = mgr.CreateNewSequence();
                seq.name = seq.guid = obj;
            }
            mgr.Load();
            foreach (string k in keys)
            {
                string obj = ObjectOf(k), head = k.Split('@')[0];
                string track = head.Substring(head.IndexOf('.') + 1);
                string[] rest = k.Substring(k.IndexOf('@') + 1).Split(new[] { '=' }, 2);
                bool bNew = true;
                SequenceTrackBase tr = mgr.GetSequence(obj).CreateTrack(Tracks.ContainsKey(track) ? Tracks[track] : track, ref bNew);
                Track_KeyFrame key = tr.CreateKeyFrame();
                key.keyframe = int.Parse(rest[0]);
                string[] values = rest[1].Split(';');
                Set(key, GuidField(key) ?? ShowUIFields(key).First(), values[0]);
                foreach (string fv in values.Skip(1))
                    Set(key, key.GetType().GetField(fv.Split('=')[0]), fv.Split('=')[1]);
                tr.AddKeyFrame(key);
            }

            // Written to an XML string and loaded back, as 118 keeps a scene's sequences.
            SequenceControl.singleton.listXml.Clear();
            scene.SaveAllmgr();
            var loaded = new SequenceMgr();
            bool ready = false;
            scene.LoadSequenceDataByXml(SequenceControl.singleton.listXml["Demo"], ref loaded, (ok, m) =>
            {
                ready = true;
                Console.WriteLine("loaded {0} from XML: {1} sequences, sections {2}", m.name, m.listSequence.Count,
                    string.Join(" ", m.sections.Select(s => s.name + ":" + s.beginFrame + "-" + s.endFrame)));
            });
            mgr = scene.curMgr = loaded;
            // Clips load over frames, read on worker threads.
            for (int i = 0; i < 600 && !ready; i++)
                Frame();

            if (opt.ContainsKey("sample"))
            {
                mgr.SampleFrame(Int(opt, "sample", 0));
                Print("sample " + opt["sample"], mgr);
            }
            Play(mgr, scene, opt, frames);
            Record(mgr, opt);
            Save(scene);
            return 0;
        }

        // A role built by 075 from its role XML (its resources by id, e.g. registered with res:), as a host loads one.
        static GameObject LoadRole(string xml)
        {
            HDAvatarEditer.CharacterBase role = null;
            bool done = false;
            HDAvatarEditer.CharacterFactory.LoadRole(Path.GetFullPath(xml), 0, true, (ok, r, errors) =>
            {
                done = true;
                role = ok ? r : null;
                foreach (string e in errors ?? new List<string>()) Console.WriteLine("error: " + e);
            });
            for (int i = 0; i < 600 && !done; i++)
                Frame();
            Console.WriteLine("role {0}: {1}", xml, role == null ? "not loaded" : "parts " + string.Join(" ", role.AvatarRole.ModelsInBody.Select(p => p.PartName)));
            return role == null ? null : role.gameObject;
        }

        static void Play(SequenceMgr mgr, SceneSequences scene, Dictionary<string, string> opt, int frames)
        {
            PlayerManager player = PlayerManager.singleton;
            string mode = opt.ContainsKey("sequence") ? "sequence" : opt.ContainsKey("section") ? "section" : opt.ContainsKey("scene") ? "scene" : "mgr";
            bool over = false;
            Sequence seq = opt.ContainsKey("sequence") ? mgr.GetSequence(opt["sequence"]) : null;
            Section sec = opt.ContainsKey("section") ? mgr.GetSection(opt["section"]) : null;
            SequenceRunner.RunOver seqOver = (s, f) => { Console.WriteLine("run over: sequence {0} at {1}", s.name, f); over = true; };
            int count = 0, begin = Int(opt, "begin", 0);

            // What each mode does on pause/resume/stop; the frame shown comes from the player where it tells it.
            Action<bool> pause; Action stop; Func<int> frame;
            if (mode == "sequence")
            {
                player.PlaySequence(seq, seqOver, begin, frames);
                pause = p => player.PasueSequence(seq, p); stop = () => player.StopSequence(seq); frame = () => over ? -1 : begin + ++count;
            }
            else if (mode == "section")
            {
                player.PlaySection(mgr, sec, (s, f) => { Console.WriteLine("run over: section {0} at {1}", s.name, f); over = true; }, begin);
                pause = p => player.PauseSection(mgr, sec, p); stop = () => player.StopSection(mgr, sec); frame = () => over ? -1 : sec.beginFrame + ++count;
            }
            else if (mode == "scene")
            {
                player.PlaySceneSequence(scene);
                // The host's player controls over the scene's sequences: 118's adapter (an IPlayable, as 074 plays it).
                var host = new SequenceMasterMain.SceneSequencePlayerAdapter();
                pause = p => { if (p) host.Pause(); else host.Resume(); }; stop = host.Stop; frame = () => player.GetRunFrame(mgr) - 1;
            }
            else
            {
                List<string> order = opt.ContainsKey("order") ? opt["order"].Split(',').ToList() : null;
                player.PlaySequenceMgr(mgr, order, (m, f) => { Console.WriteLine("run over: mgr {0} at {1}", m.name, f); over = true; }, begin);
                pause = p => player.PauseSequenceMgr(mgr, p); stop = () => player.StopSequenceMgr(mgr); frame = () => player.GetRunFrame(mgr) - 1;
            }
            Print("play " + mode + " from", mgr);

            // The player runs one frame a fixed step; the printer (after it) shows the frame just played.
            bool paused = false;
            int pausedAt = 0, engineFrame = 0;
            var printer = new GameObject("Printer").AddComponent<Printer>();
            printer.runFrame = () => paused ? -1 : frame();
            printer.onFrame = f =>
            {
                Print("frame " + f, mgr);
                if (f == Int(opt, "pause", -1))
                {
                    pause(true);
                    paused = true;
                    pausedAt = engineFrame;
                    Console.WriteLine("paused{0}", mode == "mgr" ? " (GetIsPause " + player.GetIsPause(mgr) + ")" : "");
                }
                if (f == Int(opt, "stop", -1)) stop();
            };
            for (; engineFrame < frames * 3 && !over && (mode != "scene" || engineFrame == 0 || player.GetRunFrame(mgr) >= 0); engineFrame++)
            {
                Frame();
                if (paused && engineFrame - pausedAt == Int(opt, "resume", -1))
                {
                    Console.WriteLine("resume after {0} engine frames", engineFrame - pausedAt);
                    pause(false);
                    paused = false;
                }
            }
            UnityEngine.Object.Destroy(printer.gameObject);
            PlayerLoopRunner.RunFrame();
        }

        // One frame, in real time (1/60 s), so that what loads on worker threads lands as it would in the player.
        static void Frame()
        {
            PlayerLoopRunner.RunFrame();
            System.Threading.Thread.Sleep(16);
        }

        static void Record(SequenceMgr mgr, Dictionary<string, string> opt)
        {
            string[] r = (opt.ContainsKey("record") ? opt["record"] : "0-10:0.1,0,0").Split(':');
            int b = int.Parse(r[0].Split('-')[0]), e = int.Parse(r[0].Split('-')[1]);
            Vector3 d = Vec(r[1]), turn = r.Length > 2 ? Vec(r[2]) : d;
            byte[] snapshot = SequenceControl.singleton.SaveCurrentMgrToByte();
            Sequence seq = mgr.listSequence[0];
            bool bNew = true;
            SequenceTrackBase track = seq.CreateTrack("SequenceTrack_Location", ref bNew);
            var cmd = new SequenceCommand(() =>
            {
                seq.BeginRecord("", b);
                for (int f = b + 1; f <= e; f++)
                {
                    seq.gObj.transform.position += f <= (b + e) / 2 ? d : turn;
                    seq.RecordOneFrame(f);
                }
                seq.EndRecord(e);
            }, () =>
            {
                SequenceControl.singleton.isUndo = true;
                SequenceControl.singleton.LoadMemoryMgrAsCurrentMgr(snapshot);
                SequenceControl.singleton.isUndo = false;
            });
            cmd.Execute();
            Console.WriteLine("recorded {0} frames {1}-{2}, location keys after merge: {3}; object back at {4}", seq.name, b, e, Keys(track), V(seq.gObj.transform.position));
            cmd.Undo();
            Sequence again = SequenceControl.singleton.curEditScene.curMgr.GetSequence(seq.name);
            SequenceTrackBase back = again.GetTrack("SequenceTrack_Location");
            Console.WriteLine("undone: location keys {0}", back == null ? "(no track)" : Keys(back));
        }

        static void Save(SceneSequences scene)
        {
            string path = Application.streamingAssetsPath + "/Save/" + scene.guid + ".xml";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            SequenceControl.singleton.SerializeSequence(path, scene);
            SequenceControl.singleton.SaveSceneSequenceData();
            var read = new SceneSequences();
            SequenceControl.singleton.UnSerializeSequence(path, ref read);
            Console.WriteLine("saved {0} ({1} bytes), read back:", path, new FileInfo(path).Length);
            foreach (SequenceMgr m in read.listMgr)
                foreach (Sequence s in m.listSequence)
                    foreach (SequenceTrackBase t in s.listTrack)
                        Console.WriteLine("  {0}/{1}/{2}: {3}", m.name, s.name, t.type, Keys(t));
        }

        static string ObjectOf(string key)
        {
            string head = key.Split('@')[0];
            return head.Contains(".") ? head.Substring(0, head.IndexOf('.')) : "Cube";
        }

        static IEnumerable<FieldInfo> ShowUIFields(Track_KeyFrame key)
        {
            return key.GetType().GetFields().Where(f => f.IsDefined(typeof(ShowUIAttribute), true));
        }

        static FieldInfo GuidField(Track_KeyFrame key)
        {
            return key.GetType().GetFields().FirstOrDefault(f => f.GetCustomAttributes(typeof(DragInfoAttribute), true).Cast<DragInfoAttribute>().Any(a => a.bGuid));
        }

        // The editor's panel for a keyframe type: its fields marked [ShowUI] / [DragInfo].
        static string Fields(Type keyType)
        {
            var parts = new List<string>();
            foreach (MemberInfo m in keyType.GetMembers())
            {
                var ui = (ShowUIAttribute)m.GetCustomAttributes(typeof(ShowUIAttribute), true).FirstOrDefault();
                var drag = (DragInfoAttribute)m.GetCustomAttributes(typeof(DragInfoAttribute), true).FirstOrDefault();
                if (ui != null) parts.Add(m.Name + " [ShowUI " + ui.style + (ui.bSingle ? " single" : "") + (ui.SelItem != null ? " sel=" + ui.SelItem : "") + "]");
                if (drag != null) parts.Add(m.Name + " [DragInfo" + (drag.bGuid ? " guid" : "") + (drag.bObj ? " obj" : "") + (drag.bName ? " name" : "") + (drag.bLength ? " length" : "") + "]");
            }
            return keyType.Name + " " + string.Join(", ", parts);
        }

        static void Set(Track_KeyFrame key, FieldInfo f, string value)
        {
            object v;
            if (f.FieldType == typeof(Vector3)) v = Vec(value);
            else if (f.FieldType == typeof(Quaternion)) v = Quaternion.Euler(Vec(value));
            else v = Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture);
            f.SetValue(key, v);
        }

        static string Keys(SequenceTrackBase t)
        {
            return string.Join(" ", t.listKeyFrame.Select(k =>
            {
                object v = ShowUIFields(k).Select(f => f.GetValue(k)).FirstOrDefault();
                if (v is Quaternion) v = V(((Quaternion)v).eulerAngles);
                else if (v is Vector3) v = V((Vector3)v);
                FieldInfo g = GuidField(k);
                return k.keyframe + "=" + (g != null ? g.GetValue(k) + ";" : "") + v;
            }));
        }

        static void Print(string what, SequenceMgr mgr)
        {
            Console.WriteLine(what + ": " + string.Join("  ", mgr.listSequence.Where(s => s.gObj != null).Select(s =>
            {
                Transform t = s.gObj.transform;
                var anim = s.gObj.GetComponent<AnimationPlayer>();
                var audio = s.gObj.GetComponent<AudioSource>();
                // A role's body clip and time (117's body track), and the face clip on the hidden copy of it that the face
                // track samples (the newest copy: the playing track's).
                var body = s.gObj.GetComponent<Animator>();
                var face = UnityEngine.Object.FindObjectsOfType<Animator>().LastOrDefault(a => a.name == s.gObj.name + "(Clone)");
                return string.Format("{0} pos {1} rot {2} scale {3} {4}{5}{6}{7}{8}", s.name, V(t.position), V(t.eulerAngles), V(t.localScale), s.gObj.activeSelf ? "shown" : "hidden",
                    anim != null && anim.clip != null ? " anim " + anim.clip.name : "",
                    Slot(body, "baseTposAnim") == null ? "" : string.Format(CultureInfo.InvariantCulture, " body {0} {1:0.00}", Slot(body, "baseTposAnim"), body.GetCurrentAnimatorStateInfo(0).normalizedTime),
                    Slot(face, "baseFaceAnim") == null ? "" : " face " + Slot(face, "baseFaceAnim"),
                    audio != null && audio.clip != null ? string.Format(CultureInfo.InvariantCulture, " audio {0} {1:0.00}s{2}", audio.clip.name, audio.time, audio.isPlaying ? " playing" : "") : "");
            })));
        }

        // The name of the clip in an animator's override slot, or null.
        static string Slot(Animator animator, string slot)
        {
            var clips = animator == null ? null : animator.runtimeAnimatorController as AnimatorOverrideController;
            return clips == null || clips[slot] == null ? null : clips[slot].name;
        }

        static string V(Vector3 v)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##},{1:0.##},{2:0.##})", v.x, v.y, v.z);
        }

        static Vector3 Vec(string s)
        {
            float[] f = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(f[0], f[1], f[2]);
        }

        static int Int(Dictionary<string, string> opt, string name, int fallback)
        {
            string s;
            return opt.TryGetValue(name, out s) && s.Length > 0 ? int.Parse(s) : fallback;
        }
    }
}
