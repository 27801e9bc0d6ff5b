/*
 * Records the pts range of packets received for the current group: start of the first packet, and
 * end of the latest as both processPts and endPts. The value -1 means not yet set, and Reset
 * returns all three to it.
 */
using System;

namespace SmashPlayer.Src.Core.Base
{
	public class Database : IDatabase, IPacketReceive
	{
		public Action<float> onEndPtsUpdate{ get; set;}
		public int groupID{ get; set;}
		private float m_StartPts = -1;
		public float startPts{ 
			get { return m_StartPts; }
		   	private set {m_StartPts = value;} }
		private float m_ProcessPts = -1;
		public float processPts { 
			get { return m_ProcessPts; } 
			private set {m_ProcessPts = value;}
		}
		private float m_EndPts = -1;
		public float endPts{ 
			get { return m_EndPts; } 
			private set {m_EndPts = value;} }
		public bool hasPts{ get{ return startPts >= 0; } }
		public virtual bool hasEndPts{ get { return decodingFinished && endPts >= 0; } }
		public bool decodingFinished{ get; private set;}

		public virtual bool CanReceive()
		{
			return true;
		}

		public virtual bool OnReceive(Packet packet)
		{
			// Packets from another group, such as from before a seek, are refused.
			if(groupID != packet.groupID)
				return false;
			if(startPts < 0) startPts = packet.pts;
			// E.g. pts 2.0 with duration 0.5 sets both to 2.5.
			processPts = packet.pts + packet.duration;
			endPts = packet.pts + packet.duration;

			if(onEndPtsUpdate != null)
				onEndPtsUpdate(endPts);

			return true;
		}



		public virtual bool CanPlay(float playTimeS)
		{
			throw new NotSupportedException();
		}
		
		public virtual void Play(float playTimes)
		{
			throw new NotSupportedException();
		}

		public virtual void OnDecodingFinished()
		{
			decodingFinished = true;
		}

		public virtual void OnDecodingError()
		{
			// An error also counts as finished, so hasEndPts can become true after it.
			decodingFinished = true;
		}

		public virtual void Reset()
		{
			startPts = processPts = endPts = -1;
			decodingFinished = false;
		}
	}
	

}
