/*
 * Ties a decoder, data bus and database together for one stream and runs load, play-decoding and
 * seek-decoding tasks over them. Open resolves the path and starts loading; the decoder calls back
 * OnInitSuccess, OnInitFailure and OnSeekComplete here, which pass on to eventDispatcher. Decoded
 * packets go from the decoder through the data bus into the database, and Update pumps the bus.
 */
using System;
using SmashPlayer.Src.Common;
using SmashPlayer.Src.Library.FFmpeg;
using SmashPlayer.Src.Core.Audio;
using SmashPlayer.Src.Core.Video;
using SmashPlayer.Src.Core.Task;

namespace SmashPlayer.Src.Core.Base
{
	public class WorkSites: IWorkSites, IDecoderInitEventDispatcher, IDecoderSeekEventDispatcher
	{
		public IDecoder decoder{ get; private set;}
		public IDataBus dataBus{ get; private set;}
		public IDatabase database{ get; private set;}
		public IWorkSitesEventDispatcher eventDispatcher{ get; set;}
		public string filePath{ get; private set;}
		public string relativePath { get; set;}
		protected string workSitesID{ get; private set;}
		private int loadID{ get; set;}
		public int initID{ get; set;}
		private LoadMediaTask loadTask;
		private PlayDecodingTask playDecodingTask;
		private SeekDecodingTask seekDecodingTask;


		bool play = false;

		public WorkSites(IDecoder decoder, IDataBus dataBus, IDatabase database)
		{
			if(decoder == null)
				throw new ArgumentNullException("decoder");
			if(dataBus == null)
				throw new ArgumentNullException("dataBus");
			if(database == null)
				throw new ArgumentNullException("database");

			this.decoder = decoder;
			this.dataBus = dataBus;
			this.database = database;
	
			decoder.initEventDispatcher = this;
			decoder.seekEventDispatcher = this;
			// Keeps durationS tracking the latest end pts for media with no known duration.
			database.onEndPtsUpdate += OnEndPtsUpdate;
			
			// A per-instance GUID keeps the task names unique across work sites.
			workSitesID = Guid.NewGuid().ToString();

			
			loadTask = new LoadMediaTask("loadTask_" + workSitesID, decoder);
			playDecodingTask = new PlayDecodingTask("playDecodingTask_" + workSitesID, decoder, dataBus);
			seekDecodingTask = new SeekDecodingTask("seekDecodingTask_" + workSitesID, decoder, dataBus);
		}

		void OnEndPtsUpdate(float endPts)
		{
			StreamInfo mediaInfo = decoder.mediaInfo;
			if(!mediaInfo.hasDuration)
				mediaInfo.durationS = endPts;
		}


		public void Open(string filePath)
		{
			if(string.IsNullOrEmpty(filePath))
				throw new ArgumentException("filePath IsNullOrEmpty.");
			Close();

			DecoderMgr.Instance.Register(dataBus as DataBus);

			// The path as given goes into mediaInfo, while loading uses the resolved path.
			decoder.mediaInfo.filePath = filePath;
			string realFilePath = SmashPlayerUtil.GetRealFilePath(filePath, relativePath);
			this.filePath = realFilePath;

			// Each Open gets a fresh initID, passed with the load.
			initID++;
			loadTask.Run(realFilePath, initID);
			play = false;
		}

		public virtual void OnInitSuccess()
		{
			if(eventDispatcher != null)
				eventDispatcher.OnInitSuccess();
		}

		public void OnInitFailure(Exception exceptionFailure)
		{
			if(eventDispatcher != null)
				eventDispatcher.OnInitFailure(exceptionFailure);
		}
		public virtual void Close()
		{
			// Tasks stop before the shared decoder, bus and database are reset and unloaded.
			loadTask.Stop();
			playDecodingTask.Stop();
			seekDecodingTask.Stop();
			
			database.Reset();
			dataBus.Reset();
			decoder.UnLoad();
			play = false;
			
			DecoderMgr.Instance.DeRegister(dataBus as DataBus);
		}

		public void Play()
		{
			if(!decoder.Initialized)
				throw new ApplicationException("The decoder is not initlized, Possible files are not loaded.");
			
			play = true;
			// A running seek task is stopped first so only one task feeds the bus.
			seekDecodingTask.Stop();
			playDecodingTask.Run(decoder.seekID, -1f);
		}
		
		public void Pause()
		{
			if(!decoder.Initialized)
				throw new ApplicationException("The decoder is not initlized, Possible files are not loaded.");
			play = false;
			playDecodingTask.Stop();
		}
		
		public void Seek(float timeMs)
		{
			if(!decoder.Initialized)
				throw new ApplicationException("The decoder is not initlized, Possible files are not loaded.");
			
			// Queued packets are dropped, and the database's groupID follows the new seekID so it
			// refuses older packets still arriving.
			dataBus.Reset();
			decoder.SeekFrame(timeMs);
			database.groupID = decoder.seekID;
			
			// While playing, decoding continues from the target; when paused, only the seek task
			// runs.
			if(play){
				playDecodingTask.Run(decoder.seekID, timeMs);
			}else{
				seekDecodingTask.Run(decoder.seekID, timeMs);
			}
		}
		
		public void OnSeekComplete(float seekTimeS)
		{
			// Packets decoded by the seek are pushed before listeners hear of completion.
			dataBus.OnUpdate();
			if(eventDispatcher != null)
				eventDispatcher.OnSeekComplete(seekTimeS);

		}

		public void Update()
		{
			dataBus.OnUpdate();
		}
		
	}

}
