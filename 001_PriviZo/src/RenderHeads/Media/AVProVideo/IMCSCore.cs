/*
 * Declares the media info, texture producer and player-loop interfaces, plus platform, stereo
 * packing and error code enums; no behaviour lives here.
 */
using UnityEngine;

#pragma warning disable 1591

namespace RenderHeads.Media.AVProVideo
{
	public interface IMediaInfo
	{
		float GetDurationMs();
		int GetVideoWidth();
		int GetVideoHeight();
		float GetVideoPlaybackRate();
		bool HasVideo();
		bool HasAudio();
	}

	public interface IMediaProducer
	{
		Texture GetTexture();
		int GetTextureFrameCount();
		bool RequiresVerticalFlip();
	}

	public interface IMediaPlayer
	{
		void Update();
		void Render();
	}
}

namespace RenderHeads.Media.AVProVideo
{
	public enum Platform
	{
		Windows,
		MacOSX,
		iOS,
		tvOS,
		Android,
		WindowsPhone,
		WindowsUWP,

		/// <summary>
		/// Count follows the seven platforms, so it equals 7, the number of entries before it;
		/// Unknown is set to 100, outside that range.
		/// </summary>
		Count,
		Unknown	= 100
	}

	public enum StereoPacking
	{
		None = 0,
		TopBottom = 1,
		LeftRight = 2
	}

	public enum ErrorCode
	{
		None = 0,
		LoadFailed = 100,
	}
}
#pragma warning restore
