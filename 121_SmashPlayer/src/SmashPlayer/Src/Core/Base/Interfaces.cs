using System;
using System.Collections.Generic;

namespace SmashPlayer.Src.Core.Base
{
	public enum PlayState
	{
		Stop,
		Initializing,
		Initialized,
		InitializeFailure,
		Play,
		Pause,
	}

	/// <summary>
	/// A player of one or more streams; a player can attach to a group (CompositePlayer) that drives it.
	/// </summary>
	public interface IPlayer
	{
		IPlayer playerAttached { get; set; }
		List<IPlayer> childrenPlayers { get; }
		IPlayerEventDispatcher eventDisatcher { get; }
		bool Initialized { get; }
		PlayState playState { get; }
		string url { get; set; }
		float playbackSpeed { get; set; }
		float playTimeS { get; }
		bool playIndependently { get; set; }
		bool playOnLoaded { get; set; }
		bool loop { get; set; }
		bool playEnd { get; }
		StreamInfo mediaInfo { get; }

		void Attach(IPlayer playerAttached);
		void Detach();
		void Register(IPlayer player);
		void DeRegister(IPlayer player);
		void Open(string url);
		void Close();
		void Play();
		void Play(float playTimeS);
		void Pause();
		void Seek(float timeMs);
		void Update(float deltaTime);
	}

	public interface IMediaPlayer
	{
		IWorkSites workSites { get; }
		IUnityPlayer unityPlayer { get; }
	}

	public interface IPlayerEventDispatcher
	{
		Action initializedEvent { get; set; }
		Action<Exception> initializeFailedEvent { get; set; }
		Action playEndEvent { get; set; }
		void OnInitialized();
		void OnInitializedFailed(Exception exception);
		void OnPlayEnd();
	}

	/// <summary>
	/// The decoding side of one stream: its decoder, packet bus and database, and the tasks that load, decode and seek.
	/// </summary>
	public interface IWorkSites
	{
		IDecoder decoder { get; }
		IDataBus dataBus { get; }
		IDatabase database { get; }
		IWorkSitesEventDispatcher eventDispatcher { get; set; }
		void Open(string filePath);
		void Close();
		void Play();
		void Pause();
		void Seek(float timeMs);
		void Update();
	}

	public interface IWorkSitesEventDispatcher
	{
		void OnInitSuccess();
		void OnInitFailure(Exception exceptionFailure);
		void OnSeekComplete(float seekTimeS);
	}

	/// <summary>
	/// The engine side of one stream: its clock and the output (texture or audio clip) fed from the database.
	/// </summary>
	public interface IUnityPlayer
	{
		IUnityPlayerEventDispatcher eventDispatcher { get; set; }
		float playbackSpeed { get; set; }
		float playTimeS { get; set; }
		bool playIndependently { get; set; }
		bool playEnd { get; }
		void Init(StreamInfo mediaInfo);
		void DeInit();
		void Play();
		void Pause();
		void Reset();
		void Update(float deltaTime);
		void Play(float playTimeS);
		void SeekPlay(float playTimeS);
		bool Wait(float playTimeS);
	}

	public interface IUnityPlayerEventDispatcher
	{
		void OnPlayEnd();
	}

	public interface IDecoder
	{
		bool Initialized { get; }
		StreamInfo mediaInfo { get; }
		int seekID { get; }
		IDecoderEventDispather eventDispather { set; }
		IDecoderInitEventDispatcher initEventDispatcher { set; }
		IDecoderSeekEventDispatcher seekEventDispatcher { set; }
		IDecoderGetFirstFrameEventDispatcher getFirstFrameEventDispatcher { set; }
		void Load(string filePath);
		void UnLoad();
		void OnLoadFinished(object exception);
		void SeekFrame(float seekTimeS);
		void OnSeekComplete(object seekTimeS);
		void OnGetFirstFrame(object packet);
		void OnDecodeFinished();
		void OnDecodingError(object error);
	}

	/// <summary>Results of decoding, reported on the main thread.</summary>
	public interface IDecoderEventDispather
	{
		void OnDecodeFinished();
		void OnDecodingError(int errorCode);
	}

	public interface IDecoderInitEventDispatcher
	{
		/// <summary>The id of the latest load; results of older loads are dropped.</summary>
		int initID { get; }
		void OnInitSuccess();
		void OnInitFailure(Exception exceptionFailure);
	}

	public interface IDecoderSeekEventDispatcher
	{
		void OnSeekComplete(float seekTimeS);
	}

	public interface IDecoderGetFirstFrameEventDispatcher
	{
		void OnGetFirstFrame(Packet packet);
	}

	/// <summary>Carries decoded packets from a decoding thread to the database on the main thread.</summary>
	public interface IDataBus
	{
		bool SuspendDecoding();
		void OnDecodingPacket(Packet packet);
		void OnUpdate();
		void Reset();
	}

	public interface IPacketReceive
	{
		bool CanReceive();
		bool OnReceive(Packet packet);
		void OnDecodingFinished();
		void OnDecodingError();
		void Reset();
	}

	public interface IDatabase
	{
		Action<float> onEndPtsUpdate { get; set; }
		int groupID { get; set; }
		float startPts { get; }
		float processPts { get; }
		float endPts { get; }
		bool hasPts { get; }
		bool hasEndPts { get; }
		bool decodingFinished { get; }
		bool CanPlay(float playTimeS);
		void Play(float playTimeS);
		void Reset();
	}

	public interface IPtsFilter
	{
		/// <summary>True when a packet at pts lasting duration (seconds) is to be dropped.</summary>
		bool Filter(double pts, double duration);
	}
}
