/*
 * Queues decoded packets from the decoder's callbacks and hands them, in order, to an
 * IPacketReceive on each update; finish and error notices pass straight through to the receiver.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SmashPlayer.Src.Core.Base
{
	public class DataBus:IDataBus, IDecoderEventDispather
	{


		protected Queue<Packet> packetQueue;
		private IPacketReceive packetReceiver;

		public DataBus(IPacketReceive packetReceiver, Queue<Packet> packetQueue)
		{
			if(packetReceiver == null)
				throw new ArgumentNullException("packetReceiver");
			if(packetQueue == null)
				throw new ArgumentNullException("packetQueue");
			
			this.packetReceiver = packetReceiver;
			this.packetQueue = packetQueue;
		}

		public virtual bool SuspendDecoding()
		{
			return false;
		}

		public virtual void OnDecodingPacket(Packet packet)
		{
			// The queue is shared with SendPackets, so each change to it is under the same lock;
			// queuing the same packet twice throws.
			lock(packetQueue){
				if(packetQueue.Contains(packet))
					throw new ArgumentException("packet already exists in the queue!");
				packetQueue.Enqueue(packet);
			}
		}

		public virtual void OnLoadFinished(Exception exceptionLoading)
		{

		}

		public virtual void OnDecodeFinished()
		{
			packetReceiver.OnDecodingFinished();
		}

		public virtual void OnDecodingError(int errorCode)
		{
			packetReceiver.OnDecodingError();
		}
		
		public virtual void OnUpdate()
		{
			SendPackets();
		}

		public virtual void Reset()
		{
			lock(packetQueue){
				packetQueue.Clear();
			}
	
			packetReceiver.Reset();
		}

		public void SendPackets()
		{//Thread-safe
			// Unlocked early exit for the empty case; the loop below re-checks under the lock.
			if(packetQueue.Count == 0)
				return;

			lock(packetQueue){
				while(packetQueue.Count > 0){
					Packet packet =  packetQueue.Peek();
					if(packetReceiver.CanReceive()){
						if(packetReceiver.OnReceive(packet)){
							packetQueue.Dequeue();
						}else{
							// Stops at the first refused packet and leaves it at the head, so
							// order is kept and it is retried next update.
							break;
						}
					}else{
						break;
					}
				}
			}
		}

		public virtual void OnSeekComplete(float timeS)
		{
			
		}
	}
}
