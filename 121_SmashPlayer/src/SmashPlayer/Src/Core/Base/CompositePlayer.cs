/*
 * Groups child players, such as a video and an audio player, behind IPlayer and fans each command
 * out to every child. Children's init, failure and end events are subscribed here; the composite
 * reports initialized only once every child has finished initializing, and play end only once
 * every initialized child has ended. While playing, Update picks the first live child to run on
 * its own clock and makes the others follow its play time, with an audio player kept first in the
 * list.
 */
using System;
using System.Collections.Generic;
using SmashPlayer.Src.Core.Audio;
using SmashPlayer.Src.Core.Video;

namespace SmashPlayer.Src.Core.Base
{
	public class CompositePlayer : IPlayer
	{
		private IPlayer masterPlayer;
		public IPlayer playerAttached{ get; set;}
		private List<IPlayer> m_ChildrenPlayers = new List<IPlayer>();
		public List<IPlayer> childrenPlayers{ get{return m_ChildrenPlayers;}}
		private IPlayerEventDispatcher m_EventDisatcher = new PlayerEventDisPatcher();
		public IPlayerEventDispatcher eventDisatcher{get{return m_EventDisatcher;}}
		public bool Initialized{ get; private set;}
		public PlayState playState{ get; private set;}
		public string url{ get; set;}
		/// <summary>
		/// Reads come from the current master; writes go to every child.
		/// </summary>
		public float playbackSpeed{ get{if(masterPlayer != null) return masterPlayer.playbackSpeed; return 1f;} set{for(int i = 0; i < childrenPlayers.Count; ++i)childrenPlayers[i].playbackSpeed = value;}}
		public float playTimeS{ get{if(masterPlayer != null) return masterPlayer.playTimeS; return 0f;} }
		public bool playIndependently { get{throw new NotSupportedException();} set{throw new NotSupportedException();} }
		public bool playOnLoaded{ get; set;}
		public bool loop{ get; set;}
		/// <summary>
		/// Children that never initialized are ignored, so an empty or all-failed list counts as
		/// ended.
		/// </summary>
		public bool playEnd{ get{for(int i = 0; i < childrenPlayers.Count; ++i) if(childrenPlayers[i].Initialized == true && childrenPlayers[i].playEnd == false) return false; return true;} }
		public StreamInfo mediaInfo{ get{if(masterPlayer != null) return masterPlayer.mediaInfo; return null;} }
		public bool useCompositePath{ get; set; }

		public CompositePlayer()
		{}


		/// <summary>
		/// Attach any IPlayer as playerAttached
		/// </summary>
		/// <param name="playerAttached">Player attached.</param>
		public void Attach(IPlayer playerAttached)
		{
			// Detaching first means a player is registered with at most one parent.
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
			if(childrenPlayers.Contains(player))
				throw new ApplicationException("player has already registered.");
			childrenPlayers.Add(player);

			// When video registered before audio, the two swap so audio is first, since SyncPlay
			// treats the first child as the clock for the others.
			if(childrenPlayers.Count == 2 && childrenPlayers[0].GetType() == typeof(VideoPlayer) && childrenPlayers[1].GetType() == typeof(AudioPlayer)){
				IPlayer tempPlayer = childrenPlayers[0];
				childrenPlayers[0] = childrenPlayers[1];
				childrenPlayers[1] = tempPlayer;
			}
				                                  
			player.eventDisatcher.initializedEvent += OnInitSuccess;
			player.eventDisatcher.initializeFailedEvent += OnInitFailure;
			player.eventDisatcher.playEndEvent += OnPlayEnd;
		}

		public void DeRegister(IPlayer player)
		{
			if(!childrenPlayers.Contains(player))
				throw new ApplicationException("player not registered yet.");
			childrenPlayers.Remove(player);

			player.eventDisatcher.initializedEvent -= OnInitSuccess;
			player.eventDisatcher.initializeFailedEvent -= OnInitFailure;
			player.eventDisatcher.playEndEvent -= OnPlayEnd;
			
		}

		public void Open(string url )
		{
			Initialized = false;
			for(int i = 0; i < childrenPlayers.Count; ++i){
				childrenPlayers[i].Open(url);
			}
		}

		public void OnInitSuccess()
		{
			UpdateMasterPlayer();
			
			for(int i = 0; i < childrenPlayers.Count; ++i){
				IPlayer player = childrenPlayers[i];
				// Returns while any child is still initializing; only the last child to finish
				// triggers the composite event.
				if(player.playState != PlayState.Initialized && player.playState != PlayState.InitializeFailure)
					return;
			}
			
			OnInitialzedEvent();
		}
		
		public void OnInitFailure(Exception exceptionFailure)
		{
			UpdateMasterPlayer();
			
			bool hasInitSuccessPlayers = false;
			for(int i = 0; i < childrenPlayers.Count; ++i){
				IPlayer player = childrenPlayers[i];
				if(player.playState != PlayState.Initialized && player.playState != PlayState.InitializeFailure)
					return;
				if(player.playState == PlayState.Initialized)
					hasInitSuccessPlayers = true;
			}
			
			// One successful child is enough to count as initialized; failure is raised, with the
			// latest child's exception, only when all failed.
			if(hasInitSuccessPlayers)
				OnInitialzedEvent();
			else
				OnInitializeFailedEvent(exceptionFailure);
		}
		
		private void OnInitialzedEvent()
		{
			playState = PlayState.Initialized;
			Initialized = true;
			eventDisatcher.OnInitialized();
			
			// Attached composites leave autoplay to their parent.
			if(playerAttached == null && playOnLoaded)
				Play();
		}
		
		private void OnInitializeFailedEvent(Exception exceptionFailure)
		{
			playState = PlayState.InitializeFailure;
			eventDisatcher.OnInitializedFailed(exceptionFailure);
		}
		
		public void OnPlayEnd()
		{
			// Each child's end calls this, but the event fires only when all initialized children
			// have ended; with loop set, all restart from zero.
			if(playEnd){
				eventDisatcher.OnPlayEnd();
				if(loop)
					Seek(0f);
			}
		}

		public void Close()
		{
			if(!Initialized)
				return;

			playState = PlayState.Stop;
			Initialized = false;
			
			for(int i = 0; i < childrenPlayers.Count; ++i){
				childrenPlayers[i].Close();
			}	
		}

		public void Play()
		{
			if(!Initialized)
				return;
			
			// Repeated Play calls are ignored, so children are started once.
			if(playState == PlayState.Play)
				return;
			
			playState = PlayState.Play;
			for(int i = 0; i < childrenPlayers.Count; ++i){
				childrenPlayers[i].Play();
			}
		}

		public void Play(float playTimeS)
		{
			throw new NotSupportedException();
		}

		public void Pause()
		{
			if(!Initialized)
				return;
			
			if(playState == PlayState.Pause)
				return;
			
			playState = PlayState.Pause;
			for(int i = 0; i < childrenPlayers.Count; ++i){
				childrenPlayers[i].Pause();
			}
		}

		public void Seek(float timeMs)
		{
			if(!Initialized)
				return;
			
			for(int i = 0; i < childrenPlayers.Count; ++i){
				childrenPlayers[i].Seek(timeMs);
			}
		}

		public void Update(float deltaTime)
		{
			// Order: play modes first, then followers sync to the first child's time, then the
			// master used by the public getters is refreshed.
			if(playState == PlayState.Play ){
				UpdatePlayMode();
				SyncPlay();
				UpdateMasterPlayer();
			}
		}

		private void SyncPlay()
		{
			if(childrenPlayers.Count < 2)
				return;
			
			// This is childrenPlayers[0], not the masterPlayer field; followers are only driven
			// while it is initialized and not ended.
			IPlayer masterPlayer = childrenPlayers[0];
			float masterPlayTime = masterPlayer.playTimeS;
			if(masterPlayer.Initialized && !masterPlayer.playEnd){
				for(int i = 1; i < childrenPlayers.Count; ++i){
					IPlayer player = childrenPlayers[i];
					player.Play(masterPlayTime);
				}
			}
		}

		private void UpdatePlayMode()
		{
			bool hasAlreadyIndependently = false;
			for(int i = 0; i < childrenPlayers.Count; ++i){
				IPlayer player = childrenPlayers[i];
				if(player.Initialized && !player.playEnd){
					// Only the first initialized, unfinished child plays independently; every
					// later one follows. E.g. with audio ended, video becomes independent.
					player.playIndependently = !hasAlreadyIndependently;
					if(!hasAlreadyIndependently)
						hasAlreadyIndependently = true;		
				}
			}
		}

		private void UpdateMasterPlayer()
		{
			// Preference: first initialized child not yet ended, then first initialized child,
			// then the first child, or null when there are none.
			for(int i = 0; i < childrenPlayers.Count; ++i){
				IPlayer player = childrenPlayers[i];
				if(player.Initialized && !player.playEnd){
					masterPlayer = player;
					return;
				}
			}

			for(int i = 0; i < childrenPlayers.Count; ++i){
				IPlayer player = childrenPlayers[i];
				if(player.Initialized){
					masterPlayer = player;
					return;
				}
			}

			if(childrenPlayers.Count > 0){
				masterPlayer = childrenPlayers[0];
			}else
				masterPlayer = null;
		}
	


	}
	
	
}
