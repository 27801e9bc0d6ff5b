/*
 * Plays decoded audio through a Unity AudioSource whose looping clip is filled from an
 * AudioDatabase. Play only raises a flag; each independent Update reads the clip position, swaps
 * buffers when it wraps, lets the database deliver and play samples, starts or pauses the source
 * by how much is delivered, derives playTimeS from the packet under the position, and checks for
 * the end. Init with a clip size must run before Play or Pause, which throw without a clip.
 */
using System;
using UnityEngine;
using SmashPlayer.Src.Core.Base;
using SmashPlayer.Src.Common;

namespace SmashPlayer.Src.Core.Audio
{
	public class UnityAudioPlayer:IUnityAudioPlayer, IUnityPlayer
	{
		private AudioSource m_AudioSource;

		public IUnityPlayerEventDispatcher eventDispatcher{ get; set; }
		public IDatabase database{ get; private set; }
		public AudioSource audioSource
		{ 
			get
			{
				if(m_AudioSource == null)
					throw new ApplicationException("there is no AudioSource.");
				return m_AudioSource;
			}
			// A new source gets playOnAwake off and looping on; the loop makes timeSamples wrap to
			// zero, which CheckForSwapBuffers relies on.
			set
			{	
				if(m_AudioSource != value){
					m_AudioSource = value;			
					audioSource.playOnAwake = false;
					audioSource.loop = true;					
				}		
			}
		}
		public AudioClip audioClip{ get; set; }
		public bool initialized{ get{ return m_AudioSource != null && audioClip != null; } }
		public IAudioClipUpdate audioClipUpdate{ get; private set; }
		public bool isPlaying{ get{ return audioSource.isPlaying; } }
		private StreamInfo mediaInfo{ get; set; }
		private AudioDatabase audioDatabase { get{ return database as AudioDatabase; } }
		public int timeSamples { get { return audioSource.timeSamples; } set { audioSource.timeSamples = value; } }
		public float playTimeS { get; set; }

		public bool playIndependently { get; set; }
		public bool playEnd{ get; private set; }
	
		bool play{ get; set; }
		float lastPlayTimeSamples = -1;
		/// <summary>
		/// Write-only switch: true calls Play only if the source is stopped, false calls Pause only
		/// if it is playing, so repeated writes each frame make no extra calls.
		/// </summary>
		bool audioSourcePlay{ set{ if(value){if(!isPlaying)audioSource.Play();}else{if(isPlaying)audioSource.Pause();} } }
		float m_PlaybackSpeed = 1;
		public float playbackSpeed
		{ 
			get{ return m_PlaybackSpeed; }
			set
			{
				if(m_PlaybackSpeed != value){
					m_PlaybackSpeed = value;
					audioSource.pitch = m_PlaybackSpeed;
				}
			}
		}

		public UnityAudioPlayer(AudioDatabase database, IAudioClipUpdate audioClipUpdate)
		{
			if(database == null)
				throw new ArgumentNullException("database");
			if(audioClipUpdate == null)
				throw new ArgumentNullException("audioClipUpdate");

			this.database = database;
			this.audioClipUpdate = audioClipUpdate;
		}

		public void Init(StreamInfo mediaInfo)
		{
			this.mediaInfo = mediaInfo;
			Reset();
		}

		/// <summary>
		/// Replaces any previous clip with a new empty one, hands it to audioClipUpdate and turns
		/// on independent playback.
		/// </summary>
		public void Init(int lengthSamples, int channels, int sampleRate)
		{
			DestroyAudioClip();
			audioClip = AudioClip.Create ("CustomAudio", lengthSamples, 
			                              channels, 
			                              sampleRate, false);	
			audioSource.clip = audioClip;
			audioClipUpdate.OnAudioClipUpdate(audioClip);
			playIndependently = true;
		}

		public void DeInit()
		{
			DestroyAudioClip();
			playTimeS = 0;
			Reset();
		}

		private void DestroyAudioClip()
		{
			if(audioClip != null){
				SmashPlayerUtil.Destroy(audioClip);
				audioClip = null;
			}
		}

		public void Play()
		{
			if(audioClip == null)
				throw new ApplicationException("audioClip is not initialized ");
			// Only the flag is set; the source itself starts in Update once samples past the
			// position are delivered.
			play = true;
		}

		public void Pause()
		{
			if(audioClip == null)
				throw new ApplicationException("audioClip is not initialized ");
			play = false;
			audioSourcePlay = false;	
		}

		public void Reset()
		{
			timeSamples = 0;
			audioSourcePlay = false;
			lastPlayTimeSamples = -1;
			playEnd = false;
		}

		public void Update(float deltaTime)
		{
			if(!playIndependently)
				return;
			PlayIndependently();
		}

		public void Play(float playTimeS)
		{
			throw new NotSupportedException();
		}

		public void SeekPlay(float playTimeS)
		{
			Debug.Log("Audio SeekPlay:"+playTimeS);
			this.playTimeS = playTimeS;
		}

		/// <summary>
		/// True means wait: the time is past processPts, the end of the last received packet, e.g.
		/// 3.0 against 2.5. After play end, or with no pts once decoding finished, it never waits.
		/// </summary>
		public bool Wait(float playTimeS)
		{
			if(playEnd)
				return false;

			if(!database.hasPts && database.decodingFinished)
				return false;
			
			return database.hasPts && playTimeS > database.processPts; 
		}


		void PlayIndependently()
		{
			if(!play)
				return;

			if(playEnd)
				return;

			// No packet has arrived; if decoding already finished none will, so playback ends
			// here.
			if(!database.hasPts){
				CheckPlayEnd_SeekFrameAtTheEnd(database.decodingFinished);
				return;
			}

			int playTimeSamples = timeSamples;
			CheckForSwapBuffers(playTimeSamples);
			DatabasePlay(playTimeSamples);
			SyncAudioSourcePlay(playTimeSamples);
			float playTime;
			if(GetPlayTimeS(playTimeSamples, out playTime))
				this.playTimeS = playTime;			
			CheckPlayEnd_Normal(audioDatabase.hasEndPts, audioDatabase.endPts);

		}

		private void CheckPlayEnd_SeekFrameAtTheEnd(bool decodingFinished)
		{
			if(!playEnd & decodingFinished){
				OnPlayEnd();
			}
		}
		
		private void CheckPlayEnd_Normal(bool hasEndPts, float endPts)
		{
			if(!playEnd & hasEndPts && endPts <= playTimeS){
				OnPlayEnd();
			}
		}

		private void CheckForSwapBuffers(float playTimeSamples)
		{
			// A smaller position than last frame means the looping clip wrapped, e.g. 65000 then
			// 200; buffers swap only if the current one finished delivering.
			if(lastPlayTimeSamples > playTimeSamples){
				AudioDataBuffer audioDataBuffer = audioDatabase.GetCurrentBuffer();
				if(audioDataBuffer.deliverFinished)
					audioDatabase.SwapBuffers();
			}
			lastPlayTimeSamples = playTimeSamples;
		}

		private void DatabasePlay(int playTimeSamples)
		{			
			audioDatabase.TryDeliver(playTimeSamples);
			audioDatabase.TryPlay(playTimeSamples);
		}

		private void SyncAudioSourcePlay(int playTimeSamples)
		{
			AudioDataBuffer audioDataBuffer =  audioDatabase.GetCurrentBuffer();
			int deliveredLengthSamples = audioDataBuffer.deliveredLengthSamples;
			// Playback caught up with delivered data: pause and clamp the position to the
			// delivered end so undelivered samples are not heard; it resumes when more arrive.
			if(deliveredLengthSamples <= playTimeSamples){
				audioSourcePlay = false;
				timeSamples = deliveredLengthSamples;	
			}else
				audioSourcePlay = true;
		}

		private bool GetPlayTimeS(int playTimeSamples, out float playTimeS)
		{
			playTimeS = 0;
			AudioDataBuffer audioDataBuffer =  audioDatabase.GetCurrentBuffer();
			AudioPacket audioPacket = audioDataBuffer.GetPacket(playTimeSamples);
			if(audioPacket != null)
				playTimeS = audioPacket.GetPts(playTimeSamples - audioPacket.offsetSamples);	
			else{
				// With no packet at this position, the sample one before it is tried.
				if(playTimeSamples > 0){
					int lastTimeSamples = playTimeSamples - 1;
					audioPacket = audioDataBuffer.GetPacket(lastTimeSamples);
					if(audioPacket != null)
						playTimeS = audioPacket.GetPts(lastTimeSamples - audioPacket.offsetSamples);
					else
						return false;
				}else if(playTimeSamples == 0 && audioDatabase.hasEndPts){
					Debug.Log("This situation is very rare, manually correct playback time after playback.");				
					playTimeS = audioDatabase.endPts;
				}else return false;
			}
						
			return true;
		}

		void OnPlayEnd()
		{
			playEnd = true;
			// With a known duration the final time snaps to it, so the reported end matches the
			// media length.
			if(mediaInfo.hasDuration)
				playTimeS = mediaInfo.durationS;
			audioSourcePlay = false;

			Debug.Log("Audio OnPlayEnd:"+playTimeS);		
			if(eventDispatcher != null)
				eventDispatcher.OnPlayEnd();
		}
	}
}
