/*
 * Base FFmpeg decoder for one media type. Load opens the input and reads stream information. Its
 * result and later decoding events arrive as object-typed callbacks (OnLoadFinished,
 * OnDecodeFinished, OnDecodingError, OnSeekComplete, OnGetFirstFrame), which log and forward to
 * whichever dispatchers are set. The decoding thread posts several of these to the Unity thread.
 * Initialized becomes true only when a load result matching the current init ID has no inner
 * exception, and UnLoad clears it while releasing the native frame, codec context and format
 * context.
 */
using System;
using FFmpeg.AutoGen;
using SmashPlayer.Src.Core.Base;
using SmashPlayer.Src.Core.Exceptions;
using UnityEngine;

namespace SmashPlayer.Src.Core.FFmpeg
{
    public class FFmpegDecoder : IDecoder
    {
        /// <summary>
        /// Set only by OnLoadFinished and cleared by UnLoad; FFmpegPlayDecodingThread checks it and
        /// returns without decoding when it is false.
        /// </summary>
        public bool Initialized { get; private set; }

        #region 接口实现

        public StreamInfo mediaInfo { get; set; }

        public unsafe AVFormatContext* formatContext { get; set; }

        public unsafe AVCodecContext* codecContext { get; set; }

        /// <summary>
        /// Index of the stream this decoder consumes; CanDecode compares each packet's stream_index
        /// against it. It is never assigned here, so it stays 0 unless a derived class sets it.
        /// </summary>
        protected int streamIndex { get; set; }

        protected unsafe AVStream* stream { get; set; }

        protected unsafe AVFrame* decodedFrame { get; set; }

        public IDecoderEventDispather eventDispather { private get; set; }

        #endregion

        #region 初始化

        public IDecoderInitEventDispatcher initEventDispatcher { private get; set; }

        #endregion

        #region 跳转

        /// <summary>
        ///     跳转事件发送器
        /// </summary>
        public IDecoderSeekEventDispatcher seekEventDispatcher { private get; set; }

        /// <summary>
        /// Counter advanced by every SeekFrame call; a decoding thread takes a seek ID at
        /// construction and passes its current one to OnDecodeCompleted as the packet group ID.
        /// </summary>
        public int seekID { get; private set; }

        #endregion

        #region 第一帧事件发送器

        public IDecoderGetFirstFrameEventDispatcher getFirstFrameEventDispatcher { private get; set; }

        #endregion


        public AVMediaType mediaType { get; private set; }

        public FFmpegDecoder(AVMediaType mediaType)
        {
            this.mediaType = mediaType;
        }

        /// <summary>
        /// Throws ApplicationException naming the media type when the file cannot be opened or its
        /// stream information cannot be read; in the second case formatContext is already assigned,
        /// so UnLoad is what releases it.
        /// </summary>
        public virtual unsafe void Load(string filePath)
        {
            formatContext = FFmpegUtil.OpenInput(filePath);
            if (formatContext == null)
                throw new ApplicationException(mediaType + ":OpenInput Failed! File Path:" + filePath);
            if (!FFmpegUtil.FindStreamInfo(formatContext))
                throw new ApplicationException(mediaType + ":FindStreamInfo Failed");
        }

        public virtual unsafe void UnLoad()
        {
            // Frees the frame, then the codec, then the format context, nulling each pointer so a
            // repeated UnLoad skips what is already released.
            if (decodedFrame != null)
            {
                ffmpeg.av_free(decodedFrame);
                decodedFrame = null;
            }
            if (codecContext != null)
            {
                ffmpeg.avcodec_close(codecContext);
                codecContext = null;
            }
            if (formatContext != null)
            {
                FFmpegUtil.CloseInput(formatContext);
                formatContext = null;
            }
            Initialized = false;
        }

        /// <summary>
        /// The argument must be a LoadMediaException carrying the load's operation ID and any inner
        /// error. A result whose operationID differs from the current initID belongs to an earlier
        /// load and is dropped, e.g. with initID 3 a result for ID 2 changes nothing.
        /// </summary>
        public virtual void OnLoadFinished(object exception)
        {
            LoadMediaException ex = exception as LoadMediaException;
            if (ex.operationID != initEventDispatcher.initID)
            {
                return;
            }
            var e = ex.InnerException;
            // A null inner exception is the success signal.
            Initialized = e == null;

            Debug.Log(mediaType + ": Load " + (Initialized ? "Success" : "Failed"));
            if (initEventDispatcher != null)
            {
                if (e == null)
                    initEventDispatcher.OnInitSuccess();
                else
                    initEventDispatcher.OnInitFailure(e);
            }
        }

        public virtual unsafe bool CanDecode(AVPacket* packet)
        {
            return streamIndex == packet->stream_index;
        }

        public virtual void OnDecodeCompleted(IDataBus dataBus, int packetGroupID)
        {
        }

        public virtual void OnDecodeFinished()
        {
            Debug.Log(mediaType + ":OnDecodeFinished");
            if (eventDispather != null)
                eventDispather.OnDecodeFinished();
        }

        /// <summary>
        /// The error arrives as the boxed negative FFmpeg return code posted by the decoding
        /// thread; the unboxing cast throws for any other type.
        /// </summary>
        public virtual void OnDecodingError(object error)
        {
            int errorStatus = (int) error;
            Debug.Log(mediaType + ":OnDecodeError:" + errorStatus);
            if (eventDispather != null)
                eventDispather.OnDecodingError(errorStatus);
        }

        /// <summary>
        /// The base version only advances seekID; no stream position changes here.
        /// </summary>
        public virtual void SeekFrame(float seekTimeS)
        {
            seekID++;
        }

        /// <summary>
        /// seekTimeS arrives boxed and must be a float, or the cast throws.
        /// </summary>
        public virtual void OnSeekComplete(object seekTimeS)
        {
            var t = (float) seekTimeS;
            Debug.Log(mediaType + ":OnSeekComplete:" + t);
            if (seekEventDispatcher != null)
                seekEventDispatcher.OnSeekComplete(t);
        }

        public void OnGetFirstFrame(object p)
        {
            // A non-Packet argument becomes null and is still forwarded.
            var packet = p as Packet;
            Debug.Log(mediaType + ":OnGetFirstFrame");
            if (getFirstFrameEventDispatcher != null)
                getFirstFrameEventDispatcher.OnGetFirstFrame(packet);
        }
    }
}
