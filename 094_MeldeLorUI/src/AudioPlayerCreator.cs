using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Builds the default audio player: the part's prefab (Resources "MeldeLor/AudioPlayer": the Complex, Lite and
    /// Simple layouts, the loading block and an AudioSource) with 093's progress bar, toast and volume control at the
    /// paths AudioPlayerAdapter looks up, which then binds and styles them. Skin it with AudioPlayerLocalSkinSuite.
    /// </summary>
    public class AudioPlayerCreator : ControlCreator
    {
        internal const string ToastPrefab = "MeldeLor/Toast";

        public override GameObject Create()
        {
            var go = Object.Instantiate(Resources.Load<GameObject>("MeldeLor/AudioPlayer"));
            go.name = "AudioPlayer";
            Attach(new PlayProgressCreator().Create(), go.transform.Find("normal/InfoPanel"), "progress");
            Attach(Object.Instantiate(Resources.Load<GameObject>(ToastPrefab)), go.transform.Find("normal"), "bubblePreset");
            Attach(new VolumeCreator().Create(), go.transform.Find("normal/ExtensionPanel"), "volume");
            new AudioPlayerAdapter(go.GetComponent<AudioPlayer>());
            return go;
        }

        /// <summary>
        /// Puts a built part under parent with the name the player looks it up by.
        /// </summary>
        internal static GameObject Attach(GameObject part, Transform parent, string name)
        {
            part.name = name;
            part.transform.SetParent(parent, false);
            return part;
        }
    }
}
