/*
 * Unity component around an IPlayer that a subclass creates. InitPlayer pushes the serialized url,
 * playOnLoaded, loop and playbackSpeed into the player once per enable. The player's initialized,
 * failed and play-end events are passed on as UnityEvents. Since it also runs in edit mode, the
 * event hookup differs: play mode pairs Awake with OnDestroy, and the editor pairs OnEnable with
 * OnDisable. Disabling closes the player; enabling in play mode loads the url when loadOnAwake is
 * set and no parent player is attached.
 */
using SmashPlayer.Src.Core;
using SmashPlayer.Src.Core.Base;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace SmashPlayer.Src.UnityComponent
{
    [ExecuteInEditMode]
    public class SmashMediaPlayer : SmashMediaPlayerBase
    {
        public bool Initialized { get { return player.Initialized; } }
        public Exception exceptionInitializeFailed;

        public UnityEvent onInitialized = new UnityEvent();
        public UnityEvent onInitializeFailed = new UnityEvent();
        public UnityEvent onPlayEnd = new UnityEvent();

        public bool useManagerFilePath = false;
        [SerializeField]
        string m_Url = string.Empty;
        /// <summary>
        /// The setter always forwards the url to the player, even when it is unchanged.
        /// </summary>
        public string url
        {
            get
            {
                return m_Url;
            }
            set
            {
                if (m_Url != value)
                    m_Url = value;
                player.url = m_Url;
            }
        }

        public bool loadOnAwake = false;
        [SerializeField]
        bool m_PlayOnLoaded = false;
        /// <summary>
        /// The getter reads the player rather than the serialized field, so the two can differ
        /// until the setter or InitPlayer runs.
        /// </summary>
        public bool playOnLoaded
        {
            get
            {
                return player.playOnLoaded;
            }
            set
            {
                if (m_PlayOnLoaded != value)
                    m_PlayOnLoaded = value;
                player.playOnLoaded = value;
            }
        }

        [SerializeField]
        bool m_Loop = false;
        public bool loop
        {
            get
            {
                return player.loop;
            }
            set
            {
                if (m_Loop != value)
                    m_Loop = value;
                player.loop = value;
            }
        }

        [SerializeField, Range(0, 2)]
        float m_PlaybackSpeed = 1;
        public float playbackSpeed
        {
            get { return m_PlaybackSpeed; }
            set
            {
                // Values are clamped to the inspector's 0 to 2 range, so 3 becomes 2; the getter
                // returns the field.
                value = Mathf.Clamp(value, 0, 2);
                if (m_PlaybackSpeed != value)
                    m_PlaybackSpeed = value;

                player.playbackSpeed = m_PlaybackSpeed;
            }
        }

        /// <summary>
        /// OnCreatePlayer runs in the constructor, before Awake, so a subclass override must assign
        /// player there or construction throws.
        /// </summary>
        public SmashMediaPlayer()
        {
            OnCreatePlayer();

            if (player == null)
                throw new ApplicationException("you have to create mediaplayer in OnCreatePlayer().");
        }
        protected virtual void OnCreatePlayer()
        {
        }

        void Awake()
        {
            OnAwake();

            if (Application.isPlaying)
                RegisterEvent();
        }
        protected virtual void OnAwake()
        {
        }
        void RegisterEvent()
        {
            player.eventDisatcher.initializedEvent += OnInitializedEvent;
            player.eventDisatcher.initializeFailedEvent += OnInitializeFailedEvent;
            player.eventDisatcher.playEndEvent += OnPlayEndEvent;

        }
        void DeRegisterEvent()
        {
            player.eventDisatcher.initializedEvent -= OnInitializedEvent;
            player.eventDisatcher.initializeFailedEvent -= OnInitializeFailedEvent;
            player.eventDisatcher.playEndEvent -= OnPlayEndEvent;
        }
        protected virtual void OnInitializedEvent()
        {
            onInitialized.Invoke();
        }
        /// <summary>
        /// Listeners of onInitializeFailed get no argument, so the exception is kept in a public
        /// field for them to read.
        /// </summary>
        protected virtual void OnInitializeFailedEvent(Exception exception)
        {
            exceptionInitializeFailed = exception;
            onInitializeFailed.Invoke();
        }
        protected virtual void OnPlayEndEvent()
        {
            onPlayEnd.Invoke();
        }

        /// <summary>
        /// Sends each serialized field through its property setter, which forwards it to the
        /// player; subclasses can override this to push more settings.
        /// </summary>
        public virtual void OnInitPlayer()
        {
            url = m_Url;
            playOnLoaded = m_PlayOnLoaded;
            loop = m_Loop;
            playbackSpeed = m_PlaybackSpeed;
        }

        /// <summary>
        /// Cleared on disable so the next enable pushes the fields again.
        /// </summary>
        bool initPlayer = false;
        public void InitPlayer()
        {
            if (initPlayer)
                return;
            initPlayer = true;

            OnInitPlayer();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            InitPlayer();

            if (!Application.isPlaying)
                RegisterEvent();

            // Skipped while attached to another player; in play mode it runs on every enable, not
            // only the first.
            if (Application.isPlaying && playerAttached == null && loadOnAwake)
                Load(url);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            initPlayer = false;

            if (!Application.isPlaying)
                DeRegisterEvent();

            // Closes the player on every disable, in both edit and play mode.
            UnLoad();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (Application.isPlaying)
                DeRegisterEvent();
        }

        void Update()
        {
            OnUpdate();
        }
        protected virtual void OnUpdate()
        {
            // In edit mode the player is not ticked here; callers can drive it through
            // Update(float).
            if (Application.isPlaying)
                player.Update(Time.deltaTime);
        }
        public void Update(float deltaTime)
        {
            player.Update(deltaTime);
        }

        public void Load(string filePath)
        {
            Debug.Log(DateTime.Now + " Load.." + filePath);
            url = filePath;
            player.Open(filePath);
        }
        public void UnLoad()
        {
            Debug.Log(DateTime.Now + " UnLoad");
            player.Close();
        }

        public void Play()
        {
            Debug.Log("Play");
            player.Play();
        }
        public void Pause()
        {
            Debug.Log("Pause");
            player.Pause();
        }
        /// <summary>
        /// timeMs is in milliseconds; the progress bar multiplies seconds by 1000 before calling
        /// this.
        /// </summary>
        public void Seek(float timeMs)
        {
            Debug.Log("Seek:" + timeMs);
            player.Seek(timeMs);
        }
        /// <summary>
        /// Stop closes the player just as UnLoad does.
        /// </summary>
        public void Stop()
        {
            Debug.Log("Stop");
            UnLoad();
        }
    }
}
