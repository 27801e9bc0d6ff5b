/*
 * Audio-specific MediaPlayer that also holds an IUnityAudioPlayer and sets it up from the decoded
 * audio format once initialization succeeds.
 */
using System;
using SmashPlayer.Src.Common;
using SmashPlayer.Src.Core.Base;

namespace SmashPlayer.Src.Core.Audio
{
	public class AudioPlayer : MediaPlayer
	{
		public IUnityAudioPlayer unityAudioPlayer{ get; private set;}
		public AudioInfo audioInfo{get{ return mediaInfo as AudioInfo; } }

		public AudioPlayer(IWorkSites workSites, IUnityAudioPlayer unityAudioPlayer, IUnityPlayer unityPlayer):base(workSites, unityPlayer)
		{
			if(unityAudioPlayer == null)
				throw new ArgumentNullException("unityAudioPlayer");

			this.unityAudioPlayer = unityAudioPlayer;
		}
		
		public override void OnInitSuccess()
		{	
			// Runs before base.OnInitSuccess, which may start playback, so the fixed-length clip
			// already exists by then.
			unityAudioPlayer.Init(65536, audioInfo.channels, audioInfo.sampleRate);
			base.OnInitSuccess();
		}



		
	}
}
