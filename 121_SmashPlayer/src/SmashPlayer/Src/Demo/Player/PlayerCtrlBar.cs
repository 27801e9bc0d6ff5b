/*
 * Demo control bar for a SmashPlayController. The play and pause buttons swap visibility when
 * pressed. A volume slider writes to the controller's master audio player and picks one of four
 * speaker icons. Start caches master and slave, disables the previous, next and stop buttons, and
 * wires the listeners.
 */
using SmashPlayer.Src.Pool;
using UnityEngine;
using UnityEngine.UI;

namespace SmashPlayer.Src.Demo.Player
{
    public class PlayerCtrlBar : MonoBehaviour
    {
        [SerializeField]
        SmashPlayController player;
        [SerializeField]
        Button btnPre;
        [SerializeField]
        Button btnNxt;
        [SerializeField]
        Button btnStop;
        [SerializeField]
        Button btnPlay;
        [SerializeField]
        Button btnPause;

        [SerializeField]
        Slider sliderVol;
        [SerializeField]
        Image imageVol;
        [SerializeField]
        Sprite vol_0;
        [SerializeField]
        Sprite vol_1;
        [SerializeField]
        Sprite vol_2;
        [SerializeField]
        Sprite vol_3;

        SmashAudioPlayer audioPlayer;
        SmashVideoPlayer videoPlayer;

        void Start()
        {
            audioPlayer = player.master;
            videoPlayer = player.slave;
            btnNxt.interactable = false;
            btnPre.interactable = false;
            btnStop.interactable = false;
            // Starts with pause visible and play hidden.
            ShowBtnPlay(false);
            // The listener is added before the slider is set from the audio volume, so that
            // assignment can run VolumeChanged and set the icon for the starting volume.
            sliderVol.onValueChanged.AddListener(VolumeChanged);

            if (audioPlayer != null)
                sliderVol.value = audioPlayer.volume;

            btnPlay.onClick.AddListener(OnBtnPlay);
            btnPause.onClick.AddListener(OnBtnPause);
        }

        void ShowBtnPlay(bool show)
        {
            btnPlay.gameObject.SetActive(show);
            btnPause.gameObject.SetActive(!show);
        }

        void OnBtnPlay()
        {
            player.Play();
            ShowBtnPlay(false);
        }
        void OnBtnPause()
        {
            player.Pause();
            ShowBtnPlay(true);
        }

        void VolumeChanged(float vol)
        {
            // Reads master again instead of the cached audioPlayer, so the volume still reaches a
            // master that was null at start but set later.
            var audio = player.master;
            if (audio != null)
                audio.volume = vol;

            UpdateVolSprite(vol);
        }
        void UpdateVolSprite(float vol)
        {
            // Zero or below picks vol_0, up to 0.3 picks vol_1, up to 0.7 picks vol_2, and
            // anything higher picks vol_3; for example, 0.5 gives vol_2.
            if (vol <= 0)
                imageVol.sprite = vol_0;
            else if (vol <= 0.3f)
                imageVol.sprite = vol_1;
            else if (vol <= 0.7)
                imageVol.sprite = vol_2;
            else
                imageVol.sprite = vol_3;
        }
    }
}
