using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vlc.DotNet.Core;

namespace PanoramaFactory
{
    public class VideoPlayer : PanoramaPlayer
    {
        public enum VLCMESSAGE
        {
            StateChange = 0,
            Buffering,
            OnError,
            Max
        }

        public enum VLCSTATE
        {
            Ready,
            Play,
            Pause,
            Reached, //视频播放完毕
            Stop,
            OnError,
            None,
        }

        public delegate void TextureUpdate(Texture2D tex);
        public delegate void TextureUpdateYUV(Texture2D yTex, Texture2D uTex, int width, int height);
        public delegate void ProgressUpdate(float percent);
        public delegate void BufferingUpdate(float percent);
        public delegate void SeekToTime(long time);
        public delegate void PlayerStateDelegate(VLCSTATE state);

        VLCSTATE mState = VLCSTATE.None;
        int track = 1;
        VLCSTATE mNewState = VLCSTATE.None;

        //获取视频长度使用
        float videoLength;
        bool lengthLoad = false;
        bool initFlish = false;

        public TextureUpdate textureCallback = null;
        public SeekToTime seekToTimeCallback = null;
        public TextureUpdateYUV textureYUVCallback = null;
        public ProgressUpdate progressCallback = null;
        public BufferingUpdate bufferingCallback = null;
        public PlayerStateDelegate stateCallback = null;

        /// <summary>
        /// Current decoded video frame
        /// </summary>
        private Texture2D mOutputTexture2D = null;

        /// <summary>
        /// 已缓存的视频长度
        /// </summary>
        private float mBufferedLength;
        private float mOldBufferedLength;

        private int frameLength = 0;

        VlcMediaPlayerWraper mMediaPlayer;


        public VLCSTATE PlayerState
        {
            get
            {
                return mState;
            }
        }

        void changeState(VLCSTATE _state)
        {
            mState = _state;
            Debug.LogWarning("mState  " + mState);

            if (stateCallback != null)
            {
                stateCallback(mState);
            }
        }

        public void LoadOnlineVideo(string videoPath)
        {
            initFlish = false;
            lengthLoad = false;
            mMediaPlayer.Stop();
            mMediaPlayer.SetMedia(new Uri(videoPath));
            StartCoroutine(WaitLoadMediaFinish());
        }
        public void LoadLocalVideo(string videoPath, string key = null)
        {
            lengthLoad = false;
            initFlish = false;
            mMediaPlayer.Stop();
            mMediaPlayer.SetMedia(new FileInfo(videoPath));

            if (!string.IsNullOrEmpty(key))
            {
                mMediaPlayer.SetAesKey(key);
                Debug.LogWarning("set Aes Key");
            }
            StartCoroutine(WaitLoadMediaFinish());
        }
        public override void Play()
        {
            Debug.LogWarning("Play");
            if (mState != VLCSTATE.Ready && mState != VLCSTATE.Pause)
            {
                Debug.LogWarning("状态不对 " + mState.ToString());
                return;
            }
            mMediaPlayer.Play();
        }

        public override void Pause()
        {
            if (mState != VLCSTATE.Play)
            {
                Debug.LogWarning("状态不对 " + mState.ToString());
                return;
            }
            mMediaPlayer.Pause();
        }


        public override void Stop()
        {
            if (mState != VLCSTATE.Play && mState != VLCSTATE.Pause && mState != VLCSTATE.Reached)
            {
                Debug.LogWarning("状态不对 " + mState.ToString());
                return;
            }
            mMediaPlayer.Stop();
        }

        public void SeekTo(float position)
        {
            if (mState != VLCSTATE.Pause && mState != VLCSTATE.Play)
            {
                Debug.LogWarning("只能在暂停和播放状态能使用进度功能");
                return;
            }
            mMediaPlayer.Position = position;
        }

        public override long Length
        {
            get
            {
                return mMediaPlayer.Length;
            }
        }
        public override long Time
        {
            get
            {
                return mMediaPlayer.Time;
            }
            set
            {
                if (mState != VLCSTATE.Pause && mState != VLCSTATE.Play)
                {
                    Debug.LogWarning("只能在暂停和播放状态能使用进度功能");
                    return;
                }

                if (seekToTimeCallback != null)
                {
                    seekToTimeCallback(value);
                }
                mMediaPlayer.Time = value;
            }
        }

        public override int Volume
        {
            get
            {
                return mMediaPlayer.Audio.Volume;
            }
            set
            {
                mMediaPlayer.Audio.Volume = value;
            }
        }

        public void SetTrack(int _track)
        {
            track = _track;
            UpdateTrack();
        }


        void UpdateTrack()
        {
            int i = 0;
            Debug.LogWarning("UpdateTrack");
            foreach (var item in mMediaPlayer.Audio.Tracks.All)
            {
                if (i == track)
                {
                    mMediaPlayer.Audio.Tracks.Current = item;
                }
                i++;
            }
        }

        void Awake()
        {
            createPlayer();
        }

        void Update()
        {
            updatePlayer();

            //播放状态通知
            if (mState == VLCSTATE.Play)
            {
                if (progressCallback != null)
                {
                    progressCallback((float)Time / (float)Length);
                }
            }

            //缓冲进度
            if (bufferingCallback != null && mOldBufferedLength != mBufferedLength)
            {
                mOldBufferedLength = mBufferedLength;
                bufferingCallback(mBufferedLength);
            }
            //视频结束时停止播放
            if (mState == VLCSTATE.Reached)
            {
                mMediaPlayer.Stop();
            }


        }

        void OnDestroy()
        {
            destoryPlayer();
        }


        void VLCAndroidMessage(string message)
        {
            String[] messageList = message.Split(new char[] { ',' });


            Debug.LogWarning("CMD Length:" + messageList.Length);
            int vlcmessage = (int)VLCMESSAGE.Max;
            Int32.TryParse(messageList[0], out vlcmessage);


            if (messageList.Length != 0 && int.TryParse(messageList[0], out vlcmessage) && vlcmessage < (int)VLCMESSAGE.Max && vlcmessage >= 0)
            {

                switch ((VLCMESSAGE)vlcmessage)
                {
                    case VLCMESSAGE.StateChange:
                        {
                            int stateTemp = (int)VLCSTATE.None;
                            if (messageList.Length > 1 && Int32.TryParse(messageList[1], out stateTemp) && stateTemp <= (int)VLCSTATE.None && stateTemp >= 0)
                            {
                                OnVLCStateChange((VLCSTATE)stateTemp);
                            }
                            else
                            {
                                Debug.LogWarning("VLC错误：未知状态");
                            }
                            break;
                        }
                    case VLCMESSAGE.Buffering:
                        {
                            float cache = 0;
                            if (messageList.Length > 1 && float.TryParse(messageList[1], out cache))
                            {
                                mBufferedLength = cache / 100f;
                            }
                            else
                            {
                                Debug.LogWarning("VLC错误：未知状态");
                            }
                            break;
                        }
                    case VLCMESSAGE.OnError:
                        {
                            if (messageList.Length > 1)
                            {
                                Debug.LogWarning("VLC错误：" + messageList[1]);
                            }
                            else
                            {
                                Debug.LogWarning("VLC错误：未知");
                            }

                            break;
                        }
                }

            }
            else
            {
                Debug.LogWarning("收到错误的VLC消息：" + message);
            }

        }


        void OnVLCStateChange(VLCSTATE state)
        {
            changeState(state);
        }

        void createPlayer()
        {
            mMediaPlayer = new VlcMediaPlayerWraper(getVlcControlNeedLibDirectory(), 4096, 4096, true);
            if (mMediaPlayer != null)
            {
                mMediaPlayer.RegisterMediaChangedEvent(mediaChangedEvent);
                mMediaPlayer.RegisterPausedEvent(pausedEvent);
                mMediaPlayer.RegisterPlayingEvent(playingEvent);
                mMediaPlayer.RegisterStoppedEvent(stoppedEvent);
                mMediaPlayer.RegisterEndReachedEvent(endReachedEvent);
                mMediaPlayer.RegisterBufferingEvent(bufferingEvent);
                mMediaPlayer.RegisterEncounteredErrorEvent(codeErrorEvent);
                mMediaPlayer.RegisterLengthChangedEvent(lengthEvent);
             
            }
            else
            {
                Debug.LogError("创建播放器失败");
            }
        }

        void destoryPlayer()
        {
            if (mMediaPlayer != null)
            {
                mMediaPlayer.UnregisterMediaChangedEvent(mediaChangedEvent);
                mMediaPlayer.UnregisterPausedEvent(pausedEvent);
                mMediaPlayer.UnregisterPlayingEvent(playingEvent);
                mMediaPlayer.UnregisterStoppedEvent(stoppedEvent);
                mMediaPlayer.UnregisterEndReachedEvent(endReachedEvent);
                mMediaPlayer.UnregisterBufferingEvent(bufferingEvent);
                mMediaPlayer.UnregisterEncounteredErrorEvent(codeErrorEvent);
                mMediaPlayer.UnregisterLengthChangedEvent(lengthEvent);
                mMediaPlayer.Dispose();
                mMediaPlayer = null;
            }
        }

        IEnumerator WaitLoadMediaFinish()
        {
            yield return new WaitUntil(() =>
            {
                return mState == VLCSTATE.Play;
            });

            UpdateTrack();
            int width = 0;
            int height = 0;

            width = mMediaPlayer.Width;
            height = mMediaPlayer.Height;

            TextureFormat textureType = TextureFormat.RGB24;

#if UNITY_ANDROID && !UNITY_EDITOR
            textureType = TextureFormat.RGBA32;
#endif

            frameLength = width * height * (textureType == TextureFormat.RGBA32 ? 4 : 3);
            mOutputTexture2D = new Texture2D(Texture2D.blackTexture.width, Texture2D.blackTexture.height, Texture2D.blackTexture.format, false);
            mOutputTexture2D.LoadRawTextureData(Texture2D.blackTexture.GetRawTextureData());
            mOutputTexture2D.Resize(width, height, textureType, false);


            if (textureCallback != null)
            {
                textureCallback(mOutputTexture2D);

            }
        }

        void updatePlayer()
        {
            if (mNewState != VLCSTATE.None)
            {
                changeState(mNewState);
                mNewState = VLCSTATE.None;

            }

            if (!initFlish && lengthLoad)
            {
                if (videoLength > 0)
                {
                    initFlish = true;
                    return;
                }
                else
                {
                    if (mState == VLCSTATE.Stop)
                    {
                        initFlish = true;
                    }
                    return;
                }
            }

            if (mState == VLCSTATE.Play)
            {
                IntPtr ptr = mMediaPlayer.OrginFrame;
                if (ptr != IntPtr.Zero && mOutputTexture2D)
                {
                    mOutputTexture2D.LoadRawTextureData(ptr, frameLength);
                    mOutputTexture2D.Apply();

                }
            }
        }

        void pausedEvent(object sender, VlcMediaPlayerPausedEventArgs e)
        {
            mNewState = VLCSTATE.Pause;
        }
        void playingEvent(object sender, VlcMediaPlayerPlayingEventArgs e)
        {
            mNewState = VLCSTATE.Play;
        }
        void stoppedEvent(object sender, VlcMediaPlayerStoppedEventArgs e)
        {
            mNewState = VLCSTATE.Stop;
        }
        void endReachedEvent(object sender, VlcMediaPlayerEndReachedEventArgs e)
        {
            mNewState = VLCSTATE.Reached;
        }
        void mediaChangedEvent(object sender, VlcMediaPlayerMediaChangedEventArgs e)
        {
            mNewState = VLCSTATE.Ready;
        }
        void bufferingEvent(object sender, VlcMediaPlayerBufferingEventArgs e)
        {
            mBufferedLength = e.NewCache / 100f;
        }
        void codeErrorEvent(object sender, VlcMediaPlayerEncounteredErrorEventArgs e)
        {
            mNewState = VLCSTATE.OnError;
        }
        void lengthEvent(object sender, VlcMediaPlayerLengthChangedEventArgs e)
        {
            lengthLoad = true;
            videoLength = e.NewLength;
        }


        private DirectoryInfo getVlcControlNeedLibDirectory()
        {
            Debug.LogFormat("Dll path:{0}", GlobalValues.DllPath);
            DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(GlobalValues.DllPath, "vlc-lib"));
            if (IntPtr.Size == 8)
            {
                directoryInfo = new DirectoryInfo(Path.Combine(GlobalValues.DllPath, "vlc-lib-x64"));
            }
#if UNITY_EDITOR_WIN
            else
            {
                directoryInfo = new DirectoryInfo(Path.Combine(GlobalValues.DllPath, "vlc-lib-x86"));
            }
#endif
            Debug.LogFormat("p1:{0}", directoryInfo.FullName);
            return directoryInfo;
        }


    }
}
