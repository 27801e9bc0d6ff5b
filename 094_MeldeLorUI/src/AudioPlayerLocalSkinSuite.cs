/*
 * Skins an audio player GameObject by assigning named sprite assets to its background images,
 * buttons and child controls, and uses an MP3 reader to measure an MP3's duration or convert it to
 * a WAV file.
 */
using AudioDecode.Wave;
using MeldeLor.UI.Skin.Core;
using System;
using System.IO;

namespace MeldeLor.UI
{
    public class AudioPlayerLocalSkinSuite : ISkinSuite
    {
        public string DefaultIdentifier { get; set; } = "AudioPlayer_@1x";


        /// <summary>
        /// The target must carry an AudioPlayer component; otherwise player is null and the first
        /// member access throws.
        /// </summary>
        public void Apply(UnityEngine.GameObject target)
        {
            var define = new AudioPlayerSkinDefine();
            var imageSkin = new ImageSkinDefine();
            // imageSuite holds the same imageSkin object, so each AssetName assignment below
            // decides the asset for the Apply calls that follow it; an Apply moved above its
            // assignment would get the previous asset.
            var imageSuite = new ImageLocalSkinSuite { DefaultIdentifier = DefaultIdentifier, ImageSkinDefine = imageSkin };

            var btnSuite = new ButtonLocalSkinSuite { DefaultIdentifier = DefaultIdentifier };

            var player = target.GetComponent<MeldeLor.UI.AudioPlayer>();

            imageSkin.AssetName = define.BgLeft;
            imageSuite.Apply(player.Left.gameObject);
            imageSuite.Apply(player.LiteLeft.gameObject);

            imageSkin.AssetName = define.BgMid;
            imageSuite.Apply(player.Mid.gameObject);
            imageSuite.Apply(player.SimpleBackground.gameObject);

            imageSkin.AssetName = define.BgRight;
            imageSuite.Apply(player.Right.gameObject);
            imageSuite.Apply(player.LiteRight.gameObject);

            SkinSuiteUtility.Load(DefaultIdentifier, define.BtnPlay,
               sprite => player.BtnPlay.GetComponent<UnityEngine.UI.Image>().sprite = sprite);
            SkinSuiteUtility.Load(DefaultIdentifier, define.BtnPause,
                sprite => player.BtnPause.GetComponent<UnityEngine.UI.Image>().sprite = sprite);

            // The normal volume sprite goes to both the full and the simple volume buttons from
            // one load.
            SkinSuiteUtility.Load(DefaultIdentifier, define.VolumeNormal, sprite =>
            {
                player.VolumeBtn.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
                player.SimpleVolumeBtn.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
            });

            SkinSuiteUtility.Load(DefaultIdentifier, define.BtnLitePlay,
               sprite => player.LitePlay.GetComponent<UnityEngine.UI.Image>().sprite = sprite);

            // The progress bar and volume control are skinned by their own suites rather than by
            // loading sprites here.
            new PlayProgressLocalSkin().Apply(player.PlayProgress.gameObject);

            new VolumeLocalSkin().Apply(player.VolumeComponent.gameObject);
        }
    }
    public class AudioPlayerSkinDefine
    {
        public string BgLeft = "音频播放器_面板_播放面板";
        public string BgMid = "音频播放器_面板_信息面板_01";
        public string BgRight = "音频播放器_面板_信息面板_02";

        public string BtnPlay = "音频播放器_面板_播放_纯色";
        public string BtnPause = "音频播放器_面板_暂停_纯色";

        public string VolumeMuteNormal = "图标_静音_纯色_normal";
        public string VolumeNormal = "图标_音量调节_纯色_normal";
        public string VolumeDisable = "图标_音量_纯色_disabled";

        public string BtnLitePlay = "音频播放器_面板_音乐";
    }


    public static class NAudioPlayer
    {
        /// <summary>
        /// Reports through the callback instead of throwing: on success the message is empty and
        /// the length is in seconds, e.g. a TotalTime of 2:30 gives 150f; on any exception the
        /// message is passed with 0f.
        /// </summary>
        public static void GetMp3Length(string url, Action<string, float> callback)
        {
            try
            {
                var length = 0f;
                // Opened for reading only, sharing read access with other readers.
                using (FileStream _fs = File.Open(url, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Mp3FileReader _mp3 = new Mp3FileReader(_fs);
                    length = (float)_mp3.TotalTime.TotalSeconds;
                    _mp3.Dispose();
                }

                callback(string.Empty, length);
            }
            catch (System.Exception ex)
            {
                callback(ex.Message, 0f);
            }
        }

        public static void CreateWaveFromMp3(string savePath, string mp3Path)
        {
            // An existing file at savePath is never overwritten, so a second call for the same
            // path returns at once.
            if (File.Exists(savePath))
                return;

            // Creates an empty file at once and closes its handle, so CreateWaveFile can open the
            // same path afterwards.
            File.Create(savePath).Dispose();

            try
            {
                using (FileStream _fs = File.Open(mp3Path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Mp3FileReader _mp3 = new Mp3FileReader(_fs);
                    WaveFileWriter.CreateWaveFile(savePath, _mp3);
                }
            }
            catch
            {
                // On failure the partial or empty WAV is removed so later calls do not skip
                // conversion, then the exception is rethrown.
                File.Delete(savePath);
                throw;
            }
        }
    }
}
