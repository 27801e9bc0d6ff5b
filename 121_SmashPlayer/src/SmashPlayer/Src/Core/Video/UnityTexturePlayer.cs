/*
 * Drives frame presentation on the Unity side. A playback clock advances from Update, or is set
 * through Play(float) when playIndependently is false. On each tick the database is asked to
 * present every decoded frame whose timestamp has been reached. The clock starts at the database's
 * startPts, grows by speed-scaled delta time and is held at processPts, so it does not run far
 * past decoded data. Playback ends when the end timestamp is passed, or, for media without
 * timestamps, when decoding finishes. OnPlayEnd then snaps the time to the duration and notifies
 * the dispatcher.
 */
using System;
using SmashPlayer.Src.Common;
using SmashPlayer.Src.Core.Base;
using UnityEngine;

namespace SmashPlayer.Src.Core.Video
{
    public class UnityTexturePlayer : IUnityTexturePlayer, IUnityPlayer
    {
        #region Datas

        #region override PlaybackSpeed

        private float m_PlaybackSpeed = 1f;

        public float playbackSpeed
        {
            get { return m_PlaybackSpeed; }
            set
            {
                if (m_PlaybackSpeed != value)
                    m_PlaybackSpeed = value;
            }
        }

        #endregion

        #region ISmashPlayer

        public IUnityPlayerEventDispatcher eventDispatcher { get; set; }

        public Texture2D texture { get; private set; }

        public IDatabase database { get; private set; }

        public ITextureUpdate textureUpdate { get; private set; }

        /// <summary>
        /// Position in seconds, recomputed as startTime + elapsedTime on each independent tick and
        /// set to the duration when playback ends.
        /// </summary>
        public float playTimeS { get; set; }

        /// <summary>
        /// True by default; when false, Update does nothing and the clock is driven by calls to
        /// Play(float).
        /// </summary>
        public bool playIndependently { get; set; }

        public bool playEnd { get; set; }

        #endregion

        #region Events

        public OnVoidHandler onTextureCreatedEvent;

        #endregion

        #region Private

        private StreamInfo mediaInfo { get; set; }

        private VideoDatabase videoDatabase
        {
            get { return database as VideoDatabase; }
        }

        private bool play { get; set; }

        /// <summary>
        /// -1 marks the clock as not started; CheckPlayInit replaces it with the database's start
        /// timestamp on the first timed tick, and Reset sets it back.
        /// </summary>
        private float m_StartTime = -1;

        private float startTime
        {
            get { return m_StartTime; }
            set { m_StartTime = value; }
        }

        /// <summary>
        /// Speed-scaled seconds added since startTime; it stops growing once playTimeS reaches
        /// processPts.
        /// </summary>
        private float elapsedTime { get; set; }

        #endregion

        #endregion

        public UnityTexturePlayer(IDatabase database, ITextureUpdate textureUpdate)
        {
            if (database == null) throw new ArgumentNullException("database");
            if (textureUpdate == null) throw new ArgumentNullException("textureUpdate");

            this.database = database;
            this.textureUpdate = textureUpdate;

            playIndependently = true;
        }

        /// <summary>
        /// Stores the stream info that OnPlayEnd reads for the duration, so this must run before
        /// playback can end.
        /// </summary>
        public void Init(StreamInfo mediaInfo)
        {
            this.mediaInfo = mediaInfo;
            Reset();
        }


        /// <summary>
        /// Creates or reuses the texture and passes it to the texture updater, which uploads frames
        /// into it.
        /// </summary>
        public void Init(int width, int height, TextureFormat textureFormat)
        {
            CreateVideoTexture(width, height, textureFormat);
            textureUpdate.TextureUpdate(texture);
        }

        public void DeInit()
        {
            // Unlike Reset alone, also rewinds playTimeS to 0.
            playTimeS = 0;
            Reset();
        }

        public void OnDestroy()
        {
            if (texture != null)
            {
                SmashPlayerUtil.Destroy(texture);
                texture = null;
            }
        }

        private void CreateVideoTexture(int width, int height, TextureFormat textureFormat)
        {
            // A texture of a different size is destroyed and replaced; one of the same size is
            // kept as it is.
            if (texture != null && (texture.width != width || texture.height != height))
            {
                SmashPlayerUtil.Destroy(texture);
                texture = null;
            }
            if (texture == null)
            {
                texture = new Texture2D(width, height, textureFormat, false);
                texture.filterMode = FilterMode.Bilinear;
                texture.wrapMode = TextureWrapMode.Clamp;
            }

            // The event fires on every call, including when the existing texture was kept.
            if (onTextureCreatedEvent != null)
                onTextureCreatedEvent();
        }


        #region Play

        public void Play()
        {
            play = true;
        }

        public void Pause()
        {
            play = false;
        }

        public void Reset()
        {
            startTime = -1;
            elapsedTime = 0;
            playEnd = false;
        }

        #endregion

        /// <summary>
        /// deltaTime is scaled by playbackSpeed, e.g. 0.016 s at speed 2 advances the clock by
        /// 0.032 s.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (!playIndependently) return;

            PlayIndependently(deltaTime*playbackSpeed);
        }

        private void PlayIndependently(float deltaTime)
        {
            if (!play) return;

            if (playEnd) return;

            // Without timestamps there is no clock to advance; the only check is whether decoding
            // has finished.
            if (!database.hasPts)
            {
                CheckPlayEnd_SeekFrameAtTheEnd(database.decodingFinished);
            }
            else
            {
                CheckPlayInit(database.startPts);

                // Frames are presented for the current position before the clock advances, so a
                // tick shows frames up to the time reached on the previous tick.
                playTimeS = startTime + elapsedTime;
                PlayAtTime(playTimeS);

                PlayTimeUp(database.processPts, deltaTime);
                CheckPlayEnd_Normal(database.hasEndPts, database.endPts);
            }
        }

        private void CheckPlayInit(float startPts)
        {
            if (startTime < 0)
            {
                startTime = startPts;
                elapsedTime = 0;
                playEnd = false;
            }
        }

        private void CheckPlayEnd_SeekFrameAtTheEnd(bool decodingFinished)
        {
            if (!playEnd && decodingFinished)
            {
                OnPlayEnd();
            }
        }

        /// <summary>
        /// Ends once the database knows its end timestamp and playTimeS is at or past it.
        /// </summary>
        private void CheckPlayEnd_Normal(bool hasEndPts, float endPts)
        {
            if (!playEnd && hasEndPts && endPts <= playTimeS)
            {
                OnPlayEnd();
            }
        }

        /// <summary>
        /// Example: startTime 0, elapsedTime 1.9, processPts 2.0, delta 0.2. Since 1.9 &lt; 2.0,
        /// elapsedTime becomes 2.1. On the next tick playTimeS computes to 2.1, which is not below
        /// 2.0, so elapsedTime stays and playTimeS is set to 2.0.
        /// </summary>
        private void PlayTimeUp(float maxTime, float deltaTime)
        {
            if (playTimeS < maxTime)
                elapsedTime += deltaTime;
            else
                playTimeS = maxTime;
        }

        /// <summary>
        /// playEnd is set first so later ticks return early and the end event fires once until
        /// Reset clears the flag.
        /// </summary>
        private void OnPlayEnd()
        {
            playEnd = true;
            if (mediaInfo.hasDuration)
                playTimeS = mediaInfo.durationS;
            Debug.Log("OnPlayEnd:" + playTimeS);
            if (eventDispatcher != null)
                eventDispatcher.OnPlayEnd();
        }

        /// <summary>
        /// Presents only when the database has a frame due at or before playTimeS; VideoDatabase
        /// then passes every due frame to its dispatcher in order.
        /// </summary>
        public void PlayAtTime(float playTimeS)
        {
            if (database.CanPlay(playTimeS))
            {
                database.Play(playTimeS);
            }
        }

        /// <summary>
        /// External clock path: the time is clamped to processPts and becomes the new startTime
        /// with elapsedTime 0, so if the internal clock takes over later it continues from here.
        /// </summary>
        public void Play(float playTimeS)
        {
            if (!play) return;

            if (playEnd) return;

            if (!database.hasPts)
            {
                CheckPlayEnd_SeekFrameAtTheEnd(database.decodingFinished);
            }
            else
            {
                CheckPlayInit(database.startPts);

                if (playTimeS > database.processPts)
                    playTimeS = database.processPts;

                this.playTimeS = playTimeS;
                startTime = playTimeS;
                elapsedTime = 0;
                PlayAtTime(playTimeS);

                CheckPlayEnd_Normal(database.hasEndPts, database.endPts);
            }
        }

        /// <summary>
        /// Presents frames up to the target and sets the position without checking play or playEnd,
        /// so it also acts while paused.
        /// </summary>
        public void SeekPlay(float playTimeS)
        {
            Debug.Log("Texture SeekPlay:" + playTimeS);
            PlayAtTime(playTimeS);
            this.playTimeS = playTimeS;
        }

        /// <summary>
        /// True only when timestamps exist and the requested time is past processPts, meaning the
        /// caller should hold until more frames are decoded; after playback ends, or once untimed
        /// decoding has finished, it is false.
        /// </summary>
        public bool Wait(float playTimeS)
        {
            if (playEnd)
                return false;
            if (!database.hasPts && database.decodingFinished)
                return false;
            if (database.hasPts && playTimeS > database.processPts)
                return true;
            return false;
        }
    }
}
