/*
 * Single-stream player that drives an IWorkSites for loading and decoding and an IUnityPlayer for
 * output, and registers itself as the event dispatcher of both. Open starts loading; the work
 * sites report back through OnInitSuccess or OnInitFailure, after which Play, Pause and Seek
 * forward to both sides. Update must be called each frame to pump decoded data and advance the
 * output.
 */
using System;
using System.Collections.Generic;

namespace SmashPlayer.Src.Core.Base
{
	public class MediaPlayer : IPlayer, IMediaPlayer, IWorkSitesEventDispatcher, IUnityPlayerEventDispatcher
	{
		public IPlayer playerAttached{ get; set;}
		private List<IPlayer> m_ChildrenPlayers = new List<IPlayer>();
		public List<IPlayer> childrenPlayers{ get{return m_ChildrenPlayers;}}
		private IPlayerEventDispatcher m_EventDisatcher = new PlayerEventDisPatcher();
		public IPlayerEventDispatcher eventDisatcher{get{return m_EventDisatcher;}}
		public bool Initialized{ get; private set;}
		public PlayState playState{ get; private set;}
		public string url{ get; set;}
		/// <summary>
		/// Speed, time and end state all come from the Unity-side player.
		/// </summary>
		public float playbackSpeed{ get{return unityPlayer.playbackSpeed;} set{unityPlayer.playbackSpeed = value;} }
		public float playTimeS{ get{return unityPlayer.playTimeS;} }
		public bool playIndependently { get{return unityPlayer.playIndependently;} set{unityPlayer.playIndependently = value;} }
		public bool playOnLoaded{ get; set;}
		public bool loop{ get; set;}
		public bool playEnd{ get{return unityPlayer.playEnd;} }
		public StreamInfo mediaInfo{ get{return workSites.decoder.mediaInfo;} }


		public IWorkSites workSites{ get; private set;}
		public IUnityPlayer unityPlayer{ get; private set;}
		
		
		public MediaPlayer()
		{}
		
		public MediaPlayer(IWorkSites workSites,IUnityPlayer unityPlayer)
		{
			if(workSites == null)
				throw new ArgumentNullException("workSites");
			if(unityPlayer == null)
				throw new ArgumentNullException("unityPlayer");
			
			this.workSites = workSites;
			// Both sides call back into this instance for init, seek and end events.
			this.workSites.eventDispatcher = this;
			
			this.unityPlayer = unityPlayer;
			this.unityPlayer.eventDispatcher = this;
		}
		
		/// <summary>
		/// Attach any IPlayer as playerAttached
		/// </summary>
		/// <param name="playerAttached">Player attached.</param>
		public void Attach(IPlayer playerAttached)
		{
			Detach();
			this.playerAttached = playerAttached;
			if(playerAttached != null)
				playerAttached.Register(this);
			
		}
		
		public void Detach()
		{
			if(playerAttached != null){
				playerAttached.DeRegister(this);
				playerAttached = null;
			}
			
		}
		
		public void Register(IPlayer player)
		{
			// A single-stream player has no children, so registration is rejected.
			throw new NotSupportedException();
		}
		
		public void DeRegister(IPlayer player)
		{
			throw new NotSupportedException();
		}
		
		public virtual void Open(string filePath)
		{
			// Any loaded file is closed first; Close does nothing if none is loaded.
			Close();
			
			workSites.Open(filePath);
			url = filePath;
			playState = PlayState.Initializing;
			Initialized = false;
			
		}
		
		public virtual void OnInitSuccess()
		{
			playState = PlayState.Initialized;
			Initialized = true;
			
			// Output is prepared with the stream info before listeners are told, so their handlers
			// can start playback.
			unityPlayer.Init(mediaInfo);
			eventDisatcher.OnInitialized();
			
			
			// Autoplay only when standalone; an attached parent decides when to play.
			if(playerAttached == null && playOnLoaded)
				Play();	
			
		}
		
		public virtual void OnInitFailure(Exception exceptionFailure)
		{	
			playState = PlayState.InitializeFailure;
			eventDisatcher.OnInitializedFailed(exceptionFailure);
		}

		public virtual void OnPlayEnd()
		{
			eventDisatcher.OnPlayEnd();
			if(loop)
				Seek(0f);
		}
		
		public virtual void Close()
		{
			if(!Initialized)
				return;
			
			if(playState == PlayState.Stop)
				return;
			
			playState = PlayState.Stop;
			Initialized = false;
			
			workSites.Close();
			unityPlayer.DeInit();
		}
		
		public virtual void Play()
		{
			if(!Initialized)
				return;
			
			if(playState == PlayState.Play)
				return;
			
			playState = PlayState.Play;
			
			workSites.Play();
			unityPlayer.Play();
			
		}

		public void Play(float playTimeS)
		{
			// Follower entry point: the composite pushes its master's time here each frame, with
			// no state check.
			unityPlayer.Play(playTimeS);
		}

		public virtual void Pause()
		{
			if(!Initialized)
				return;
			
			if(playState == PlayState.Pause)
				return;
			
			playState = PlayState.Pause;
			
			workSites.Pause();
			unityPlayer.Pause();
			
		}
		
		public virtual void Seek(float timeMs)
		{
			if(!Initialized)
				return;
			
			workSites.Seek(timeMs);
			
			// Time arrives in milliseconds and is stored in seconds, e.g. 1500 becomes 1.5, before
			// the output position is reset.
			unityPlayer.playTimeS = timeMs/1000;
			unityPlayer.Reset();
			
		}

		public virtual void Update(float deltaTime)
		{
			// Work sites update first so packets reach the database before the output reads from
			// it.
			workSites.Update();
			unityPlayer.Update(deltaTime);
		}

		public virtual void OnSeekComplete(float seekTimeS)
		{
			// Seek completion hands the reached time to the output.
			unityPlayer.SeekPlay(seekTimeS);
		}

		
	}

}
