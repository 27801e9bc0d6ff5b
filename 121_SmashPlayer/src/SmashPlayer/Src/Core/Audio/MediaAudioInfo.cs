/*
 * Read-only wrapper over an AudioInfo that the constructor requires to be non-null; each property
 * forwards to the wrapped instance, so later changes to it show through.
 */
using System;
using SmashPlayer.Src.Core.Base;

namespace SmashPlayer.Src.Core.Audio
{
	public class MediaAudioInfo
	{
		private AudioInfo _audioInfo;
		public MediaAudioInfo(AudioInfo audioInfo)
		{
			if(audioInfo == null)
				throw new ArgumentNullException("audioInfo");
			_audioInfo = audioInfo;		
		}	
		public string filePath{ get{ return _audioInfo.filePath;}}
		public bool hasDuration{ get{ return _audioInfo.hasDuration; } }
		public float durationS{ get{ return _audioInfo.durationS; } }
		public int channels{ get{ return _audioInfo.channels; } }
		public int sampleRate{ get{ return _audioInfo.sampleRate; } }
	}
}
