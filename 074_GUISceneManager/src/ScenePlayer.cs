/*
 * Tracks a play state per scene id and drives playback of 3dp scenes. Play gathers every scene
 * from SceneManager's packages. For each scene it activates the camera nodes through
 * CameraController and walks the node tree breadth-first to activate AgentScriptBinder scripts. It
 * then records Playing, raises SceneStateChangedEvent, and calls Play on every loaded IPlayable.
 * Subscriptions to package, scene and node events let scenes and nodes that are created or loaded
 * during playback start too, and let unloaded scenes stop. Stop undoes those subscriptions,
 * deactivates camera and scripts, and drops the states. Pause and Resume only change stored states
 * and forward to the playables.
 */
using System.Collections.Generic;
using ActionSystemShell;
using CustomTypeInterface;
using System.Linq;
using UnityEngine;

namespace GUISceneManager
{
    //3dp场景播放状态枚举
    public enum PlayState
    {
        /// <summary>
        /// Unknown is reported for any scene id not in sceneStates and is raised as the state of a
        /// stopped scene.
        /// </summary>
        Unknown,
        Playing,
        Paused
    }

    /// <summary>
    /// 场景播放器，用于播放场景中摄像机以及Agent身上的动作脚本
    /// </summary>
    public class ScenePlayer
    {
        private static readonly object locker = new object();

        private static volatile ScenePlayer instance = null;

        private CameraController cameraController = null;

        private GameObject unitySceneRoot = null;
        /// <summary>
        /// 存储Guid具体的场景播放状态
        /// </summary>
        private Dictionary<string, PlayState> sceneStates = new Dictionary<string, PlayState>();
        /// <summary>
        /// Ids of scenes created after Play whose LoadSceneFinishedEvent is subscribed; Stop uses
        /// the list to unsubscribe them.
        /// </summary>
        private List<string> loadedWhenPlaying = new List<string>();
        private ScenePlayer()
        {
            this.cameraController = new CameraController();
            // Fills the playable list at creation, so later LoadedPlayableObjects reads normally
            // find it populated.
            PlayableTypeLoader.Instance.LoadPlayableObjects();
        }

        public static ScenePlayer Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            // The second null check inside the lock keeps two threads from both
                            // creating an instance.
                            instance = new ScenePlayer();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// 当前播放场景的摄像机
        /// </summary>
        public Camera CurrentActivedCamera
        {
            // Null until ActivePlayCamera has found a Camera.main.
            get { return this.cameraController.MainCamera; }
        }

        public delegate void SceneStateChanged(Scene scene, PlayState currentState);
        public event SceneStateChanged SceneStateChangedEvent;

        /// <summary>
        /// 播放所有的3dp场景中摄像机和Script
        /// </summary>
        public void Play()
        {

            List<Scene> scenes = new List<Scene>();
            List<ScenePackage> sceneInsts = SceneManager.Instance.PackageInsts;
            for (int i = 0; i < sceneInsts.Count; i++)
            {
                // Lets scenes created during playback be tracked; Stop removes this handler again.
                sceneInsts[i].SceneCreatedEvent += SceneCreatedEvent;
                for (int j = 0; j < sceneInsts[i].Scenes.Count; j++)
                {
                    scenes.Add(sceneInsts[i].Scenes[j]);
                }
            }

            foreach (Scene scene in scenes)
            {
                Play(scene);
            }
            foreach (var playableObject in PlayableTypeLoader.Instance.LoadedPlayableObjects)
            {
                playableObject.Play();
            }
        }

        /// <summary>
        /// 播放指定的3dp场景中摄像机和Script
        /// </summary>
        /// <param name="sceneId"></param>
        private void Play(string sceneId)
        {
            Debug.Log(string.Format("ScenePlayer.Play(sceneId:{0})", sceneId));
            Scene scene = null;
            if (TryGetSceneByGuid(sceneId, out scene))
            {
                Play(scene);
            }
        }

        /// <summary>
        /// 播放指定的3dp场景中的摄像机和Script
        /// </summary>
        /// <param name="scene">播放目标场景</param>
        private void Play(Scene scene)
        {
            if (scene == null)
            {
                Debug.LogError("The 3dp scene that you want to play is NULL.");
                return;
            }
            // A scene still loading is skipped. If it was created during playback,
            // LoadSceneFinishedEvent plays it once loading succeeds.
            if (scene.Root.IsLoading)
            {
                Debug.LogWarning("3dp scene has not been totally loaded!");
                return;
            }
            // Only Playing is a no-op; a Paused scene runs through the full start path again.
            if (this.sceneStates.ContainsKey(scene.SceneID) && this.sceneStates[scene.SceneID] == PlayState.Playing)
            {
                return;
            }

            Debug.Log(string.Format("ScenePlayer.Play(scene):SceneId:{0}", scene.SceneID));

            scene.UnloadSceneFinishedEvent += UnloadSceneEvent;

            // Only direct children of the root are checked. Each camera node replaces the previous
            // synchronizer, so with several cameras the last one drives the main camera.
            scene.Root.Children.ForEach(delegate (SceneNodeDescriptor node)
            {
                if (node.Type == SceneNodeType.Camera)
                {
                    this.cameraController.ActivePlayCamera(node.RealObject);
                }
            });
            StartPlaying(scene.Root);

            if (this.sceneStates.ContainsKey(scene.SceneID))
            {
                this.sceneStates[scene.SceneID] = PlayState.Playing;
            }
            else
            {
                this.sceneStates.Add(scene.SceneID, PlayState.Playing);
            }

            // Raised after the state is stored, so handlers calling GetScenePlayState already see
            // Playing.
            if (this.SceneStateChangedEvent != null)
            {
                this.SceneStateChangedEvent(scene, PlayState.Playing);
            }

        }

        /// <summary>
        /// 停止所有正在播放的3dp场景中相关的动作
        /// </summary>
        public void Stop()
        {
            List<ScenePackage> sceneInsts = SceneManager.Instance.PackageInsts;
            for (int i = 0; i < sceneInsts.Count; i++)
            {
                // Stops newly created scenes from being hooked into playback.
                sceneInsts[i].SceneCreatedEvent -= SceneCreatedEvent;
            }
            foreach (string createdGuid in this.loadedWhenPlaying)
            {
                Scene createdScene;
                if (TryGetSceneByGuid(createdGuid, out createdScene))
                {
                    createdScene.LoadSceneFinishedEvent -= LoadSceneFinishedEvent;
                }
            }
            this.loadedWhenPlaying.Clear();
            // Keys are copied first because Stop(Scene) removes entries, and changing a dictionary
            // while enumerating it throws InvalidOperationException.
            string[] guidsToBeStopped = this.sceneStates.Keys.ToArray();
            foreach (string guid in guidsToBeStopped)
            {
                Stop(guid);
            }
            foreach (var playableObject in PlayableTypeLoader.Instance.LoadedPlayableObjects)
            {
                playableObject.Stop();
            }
        }

        /// <summary>
        /// 停止指定3dp场景相关的动作
        /// </summary>
        /// <param name="sceneId"></param>
        private void Stop(string sceneId)
        {
            if (!this.sceneStates.ContainsKey(sceneId))
            {
                return;
            }
            Debug.Log(string.Format("ScenePlayer.Stop(sceneId:{0})", sceneId));
            Scene scene = null;
            // If the lookup fails, Stop(Scene) receives null and returns, so that id stays in
            // sceneStates.
            TryGetSceneByGuid(sceneId, out scene);
            Stop(scene);
        }

        /// <summary>
        /// 停止指定3dp场景相关的动作
        /// </summary>
        /// <param name="scene"></param>
        private void Stop(Scene scene)
        {
            if (scene == null)
            {
                return;
            }
            if (!this.sceneStates.ContainsKey(scene.SceneID))
            {
                return;
            }

            Debug.Log(string.Format("ScenePlayer.Stop(scene) : SceneId:{0}", scene.SceneID));



            scene.UnloadSceneFinishedEvent -= UnloadSceneEvent;
            // Runs for every stopped scene, so the main camera gets its saved settings back and
            // the snapshot is released.
            this.cameraController.DeactivePlayCamera();
            StopPlaying(scene.Root);

            this.sceneStates.Remove(scene.SceneID);
            // When the last tracked scene is gone, the list of scenes created during playback is
            // emptied as well.
            if (this.sceneStates.Count == 0)
            {
                this.sceneStates.Clear();
                this.loadedWhenPlaying.Clear();
            }


            if (this.SceneStateChangedEvent != null)
            {
                this.SceneStateChangedEvent(scene, PlayState.Unknown);
            }
        }

        /// <summary>
        /// 暂停所有正在播放的3dp场景相关的播放
        /// </summary>
        public void Pause()
        {
            // Keys are copied so the per-scene calls can write to sceneStates during the loop.
            string[] guidsToBePaused = this.sceneStates.Keys.ToArray();
            foreach (string guid in guidsToBePaused)
            {
                Pause(guid);
            }
            foreach (var playableObject in PlayableTypeLoader.Instance.LoadedPlayableObjects)
            {
                playableObject.Pause();
            }
        }

        /// <summary>
        /// 暂停指定的3dp场景相关的播放
        /// </summary>
        /// <param name="sceneId"></param>
        private void Pause(string sceneId)
        {
            // Logs only; Pause(Scene) then ignores the untracked scene.
            if (!this.sceneStates.ContainsKey(sceneId))
            {
                Debug.LogWarning(string.Format("Scene whose id is {0} is not played", sceneId));
            }
            Scene scene;
            if (TryGetSceneByGuid(sceneId, out scene))
            {
                Pause(scene);
            }
        }

        /// <summary>
        /// 暂停指定3dp场景相关的播放
        /// </summary>
        /// <param name="scene"></param>
        private void Pause(Scene scene)
        {
            // Pausing only marks the state; scripts and camera synchronization keep running.
            // Untracked or already paused scenes are left unchanged.
            if (scene == null
                || !this.sceneStates.ContainsKey(scene.SceneID)
                || (this.sceneStates.ContainsKey(scene.SceneID) && this.sceneStates[scene.SceneID] == PlayState.Paused))
            {
                return;
            }

            if (this.sceneStates.ContainsKey(scene.SceneID))
            {
                this.sceneStates[scene.SceneID] = PlayState.Paused;
            }
            else
            {
                this.sceneStates.Add(scene.SceneID, PlayState.Paused);
            }


        }

        /// <summary>
        /// 恢复所有正在播放的3dp场景相关的播放
        /// </summary>
        public void Resume()
        {
            string[] guidsToBeResumed = this.sceneStates.Keys.ToArray();
            foreach (string guid in guidsToBeResumed)
            {
                Resume(guid);
            }

            foreach (var playableObject in PlayableTypeLoader.Instance.LoadedPlayableObjects)
            {
                playableObject.Resume();
            }
        }

        /// <summary>
        /// 恢复指定的3dp场景相关的播放
        /// </summary>
        /// <param name="sceneId"></param>
        private void Resume(string sceneId)
        {
            if (!this.sceneStates.ContainsKey(sceneId))
            {
                Debug.LogWarning(string.Format("Scene whose id is:{0} is not played.", sceneId));
                return;
            }

            Scene scene;
            if (TryGetSceneByGuid(sceneId, out scene))
            {
                Resume(scene);
            }
        }

        /// <summary>
        /// 恢复指定的3dp场景相关的播放
        /// </summary>
        /// <param name="scene"></param>
        private void Resume(Scene scene)
        {
            if (scene == null)
            {
                Debug.LogError("The 3dp scene that you want to resume is NULL.");
                return;
            }

            // Resuming only marks the state back to Playing, without re-running StartPlaying.
            // Resume(string) has already filtered out untracked ids.
            if (this.sceneStates.ContainsKey(scene.SceneID) && this.sceneStates[scene.SceneID] == PlayState.Playing)
            {
                return;
            }

            if (this.sceneStates.ContainsKey(scene.SceneID))
            {
                this.sceneStates[scene.SceneID] = PlayState.Playing;
            }
            else
            {
                this.sceneStates.Add(scene.SceneID, PlayState.Playing);
            }
        }

        /// <summary>
        /// 查询指定guid的场景当前的播放状态
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public PlayState GetScenePlayState(string guid)
        {
            // Scenes never played, or already stopped, report Unknown.
            if (!this.sceneStates.ContainsKey(guid))
            {
                return PlayState.Unknown;
            }
            return this.sceneStates[guid];
        }

        /// <summary>
        /// 查询指定场景的当前播放状态
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        public PlayState GetScenePlayState(Scene scene)
        {
            if (!this.sceneStates.ContainsKey(scene.SceneID))
            {
                return PlayState.Unknown;
            }
            return this.sceneStates[scene.SceneID];
        }

        /// <summary>
        /// Searches packages in order and returns the first match; a miss logs an error, leaves
        /// scene null and returns false.
        /// </summary>
        private bool TryGetSceneByGuid(string sceneId, out Scene scene)
        {
            scene = null;
            List<ScenePackage> sceneInstances = SceneManager.Instance.PackageInsts;
            for (int i = 0; i < sceneInstances.Count; i++)
            {
                scene = sceneInstances[i].GetScene(sceneId);
                if (scene != null)
                {
                    break;
                }
            }
            if (scene == null)
            {
                Debug.LogError(string.Format("Can't find 3dp scene by guid:{0}", sceneId));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Breadth-first walk. Each node's children are queued before the node is handled, so for
        /// root A with children B and C the order is A, B, C. Scene nodes subscribe to
        /// SceneNodeLoadFinishedEvent, so content loaded into them later gets its scripts started.
        /// A root without a GameObject skips the whole tree.
        /// </summary>
        private void StartPlaying(SceneNodeDescriptor sceneDescriptor)
        {
            if (sceneDescriptor == null || sceneDescriptor.RealObject == null)
            {
                return;
            }

            Queue<SceneNodeDescriptor> nodes = new Queue<SceneNodeDescriptor>();
            nodes.Enqueue(sceneDescriptor);
            while (nodes.Count > 0)
            {
                SceneNodeDescriptor node = nodes.Dequeue();
                if (node.Children.Count > 0)
                {
                    node.Children.ForEach(delegate (SceneNodeDescriptor descriptor) { nodes.Enqueue(descriptor); });
                }
                EnableAgentScriptBinder(true, node);

                if (node.IsScene)
                {
                    (node as SceneDescriptor).SceneNodeLoadFinishedEvent += SceneNodeLoadFinishedEvent;
                }

            }
        }

        /// <summary>
        /// Mirrors StartPlaying: deactivates scripts in the same breadth-first order and removes
        /// the node-load subscriptions.
        /// </summary>
        private void StopPlaying(SceneNodeDescriptor sceneDescriptor)
        {
            if (sceneDescriptor == null || sceneDescriptor.RealObject == null)
            {
                return;
            }

            Queue<SceneNodeDescriptor> nodes = new Queue<SceneNodeDescriptor>();
            nodes.Enqueue(sceneDescriptor);
            while (nodes.Count > 0)
            {
                SceneNodeDescriptor node = nodes.Dequeue();
                if (node.Children.Count > 0)
                {
                    node.Children.ForEach(delegate (SceneNodeDescriptor descriptor) { nodes.Enqueue(descriptor); });
                }
                EnableAgentScriptBinder(false, node);
                if (node.IsScene)
                {
                    (node as SceneDescriptor).SceneNodeLoadFinishedEvent -= SceneNodeLoadFinishedEvent;
                }
            }
        }

        /// <summary>
        /// Nodes without a GameObject are logged and skipped; GameObjects without an
        /// AgentScriptBinder are ignored.
        /// </summary>
        private void EnableAgentScriptBinder(bool isEnable, SceneNodeDescriptor node)
        {
            GameObject go = node.RealObject;
            if (go == null)
            {
                Debug.LogWarning(string.Format("Scene node :{0} has no real gameobject", node.Guid));
                return;
            }

            AgentScriptBinder scriptBinder = go.GetComponent<AgentScriptBinder>();
            if (scriptBinder != null)
            {
                if (isEnable)
                {
                    scriptBinder.ActiveScript();
                }
                else
                {
                    scriptBinder.UnActiveScript();
                }
            }
        }

        /// <summary>
        /// Records the new scene and waits for it to finish loading before playing it.
        /// </summary>
        private void SceneCreatedEvent(string guid)
        {
            Scene scene = null;
            TryGetSceneByGuid(guid, out scene);
            this.loadedWhenPlaying.Add(guid);
            scene.LoadSceneFinishedEvent += LoadSceneFinishedEvent;
        }

        /// <summary>
        /// Failed loads are ignored; a successful one goes through Play(Scene), which also skips
        /// scenes already Playing.
        /// </summary>
        private void LoadSceneFinishedEvent(Scene scene, bool isSuccess)
        {
            if (isSuccess)
            {
                Play(scene);
            }
        }

        /// <summary>
        /// Starts scripts under a node that finished loading inside a playing scene.
        /// </summary>
        private void SceneNodeLoadFinishedEvent(SceneNodeDescriptor sceneNode, bool isSuccess)
        {
            if (!isSuccess)
            {
                return;
            }
            StartPlaying(sceneNode);
        }

        /// <summary>
        /// Only tracked scenes are stopped, so unloading a scene that is not playing has no effect
        /// here.
        /// </summary>
        private void UnloadSceneEvent(Scene scene, bool isSuccessed)
        {
            if (this.sceneStates.ContainsKey(scene.SceneID))
            {
                Stop(scene);
            }
        }
    }
}
