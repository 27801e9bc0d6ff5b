using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Builds the default video player: the part's prefab (Resources "MeldeLor/VideoPlayer": top, display and bottom
    /// areas) with 093's toast, volume control and progress bar (bound by a VideoPlayProgress) at the paths
    /// VideoPlayerStyleAdapter looks up; the VideoPlayer goes on last, as its Awake finds them.
    /// </summary>
    public class VideoPlayerCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var go = Object.Instantiate(Resources.Load<GameObject>("MeldeLor/VideoPlayer"));
            go.name = "VideoPlayer";
            AudioPlayerCreator.Attach(Object.Instantiate(Resources.Load<GameObject>(AudioPlayerCreator.ToastPrefab)), go.transform.Find("DisplayArea"), "timeToast");
            AudioPlayerCreator.Attach(new VolumeCreator().Create(), go.transform.Find("BottomArea/Fuc"), "volume");
            var progress = AudioPlayerCreator.Attach(new PlayProgressCreator().Create(), go.transform.Find("BottomArea"), "PlayProgress");
            progress.AddComponent<VideoPlayProgress>();
            go.AddComponent<VideoPlayer>();
            return go;
        }
    }
}
