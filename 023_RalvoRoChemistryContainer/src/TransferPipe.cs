/*
 * Models a cylindrical pipe as a ReactionOwner with two channels, start and end. SetPipeData
 * builds it from config in a fixed order: name, then radius and length (giving area and volume),
 * both channels, the engine component, the pipe processors and finally the owner parameter.
 * Channel walks follow links from one end through chains of further pipes until they reach a
 * non-pipe owner or no link. CheckPipes reads that chain to find the pipes along the way and the
 * container at the far end. The drug ID list is kept in order from start to end.
 */
using System;
using System.Collections.Generic;
using RalvoRo.ChemistryEngine.Engine;
using RalvoRo.ChemistryEngine.Interface;
using RalvoRo.ChemistryEngine.Data;
using RalvoRo.ChemistryContainer.Interface;
using RalvoRo.ChemistryContainer.Events;
namespace RalvoRo.ChemistryContainer
{
    //运输管道
    class TransferPipe : ReactionOwner
    {
        /// <summary>
        /// Cross-section area πr², set by SetRadiusAndLength; GetDrugLength divides by it.
        /// </summary>
        public double area;
        public double length;
        public Channel startChannel;
        public Channel endChannel;

        internal bool OnCreate(int type)
        {
            // A null config result is caught at the start of SetPipeData.
            PipeData data = ChemistryContainerData.GetInstance().Containerconfig.GetPipeDataByType(type);
            DrugIDList = new List<string>();
            return SetPipeData(data);
        }

        /// <summary>
        /// Returns false at the first failing step; earlier steps are not rolled back, so a failed
        /// build may still hold a name, dimensions, channels or a bound engine component.
        /// </summary>
        internal bool SetPipeData(PipeData data)
        {
            if (data == null)
            {
                Logger.ErrorLog("config Error!");
                return false;
            }

            if (!SetName(data.PipeName))
            {
                return false;
            }

            if (!SetRadiusAndLength(data.Radius, data.Length))
            {
                return false;
            }

            if (!CreateStartChannel(data.StartChannelData))
            {
                return false;
            }

            if (!CreateEndChannel(data.EndChannelData))
            {
                return false;
            }

            if (!BindComponent())
            {
                return false;
            }

            if (EngineContainer != null)
            {
                EngineContainer.ProcessorMask = 80;
            }
            // Processors are created after the engine component is bound, and SetOwnerPara comes
            // last, so actions queued from here on carry this pipe's parameter.
            CreateProcessor();

            SetOwnerPara();
            return true;
        }

        /// <summary>
        /// Rejects a zero or negative radius or length. Example: radius 0.01 and length 2 give an
        /// area of about 3.14e-4 and a ContainerVolume of about 6.28e-4.
        /// </summary>
        private bool SetRadiusAndLength(double radius,double length)
        {
            if (0 >= radius || 0 >= length)
            {
                Logger.ErrorLog("{0} config Error！ radius:{1} length:{2}", Name, radius.ToString(), length.ToString());
                return false;
            }
            area = Math.PI * radius * radius;
            this.length = length;
            ContainerVolume = area * length;
            return true;
        }



        protected override void CreateProcessor()
        {
            // Pipe-specific drug, pressure and transfer processors plus the general notify and
            // operate processors; no heat processor is created, so heat calls on a pipe do
            // nothing.
            drugProcessor = new PipeDrugProcessor(this);
            pressureProcessor = new PipePressureProcessor(this);
            transferProcessor = new PipeTransferProcessor(this);
            engineNotifyProcessor = new EngineNotifyProcessor(this);
            operateProcessor=new OperateProcessor(this);
        }

        private bool CreateStartChannel(ChannelData channelData)
        {
            // Creates the start channel and registers it under its name; returns false when the
            // data is missing or SetChannelData rejects it.
            if (channelData == null)
            {
                Logger.ErrorLog("{0}Config Error! No StartChannel");
                return false;
            }
            startChannel = new Channel(this);
            if (startChannel.SetChannelData(channelData))
            {
                internal_channels[startChannel.Name] = startChannel;
                return true;
            }
            return false;
        }

        private bool CreateEndChannel(ChannelData channelData)
        {
            // Works like CreateStartChannel for the end; if both channels share a name, the end
            // channel replaces the start in internal_channels.
            if (channelData == null)
            {
                Logger.ErrorLog("{0}Config Error! No StartChannel");
                return false;
            }
            endChannel = new Channel(this);
            if (endChannel.SetChannelData(channelData))
            {
                internal_channels[endChannel.Name] = endChannel;
                return true;
            }
            return false;
        }
    
        /// <summary>
        /// 获取管道的另一端口
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public Channel GetAnotherChannel(Channel channel)
        {
            // Returns the opposite end, or null for a channel that is neither end.
            if (startChannel == channel)
            {
                return endChannel;
            }
            if (endChannel == channel)
            {
                return startChannel;
            }
            
            return null;
        }

  
        /// <summary>
        /// 获取管道另一端口的链接接口
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        internal Channel GetAnotherChannelLinkChannel(Channel channel)
        {
            // Follows the opposite end's link one step; null when the channel is not an end of
            // this pipe.
            Channel anotherChannel = GetAnotherChannel(channel);

            if (anotherChannel == null)
                return null;

            return anotherChannel.GetLinkChannel();
        }
        /// <summary>
        /// 目标端口的另一港口 如果为接口则返回
        /// 1、quota端口ID不合法 false
        /// 2、连接的是空气 false
        /// 3、quota关闭是中断并返回中断的容器的接口 失败--- true
        /// 4、quota 没关闭 并且是pipe继续传递 失败--一级一级被关闭 true
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public List<Channel>  GetAnotherChannelLinkChannels(Channel channel)
        {
            // Channels not registered on this pipe, or with no opposite end, give
            // DataHelper.NULL_LIST_CHANNEL.
            if(!internal_channels.ContainsValue(channel))
                return DataHelper.NULL_LIST_CHANNEL;

            Channel anotherChannel = GetAnotherChannel(channel);

            if (anotherChannel == null)
                return DataHelper.NULL_LIST_CHANNEL;

            // The list starts with the given channel. Example: pipe A (s1, e1) with e1 linked to
            // pipe B (s2, e2), and e2 linked to a container: starting at s1 gives [s1, e1, s2,
            // e2].
            List<Channel> channels = new List<Channel>();
            channels.Add(channel);
            return GetLinkChannels(anotherChannel, channels);
        }
        /// <summary>
        /// Appends the channel, then follows its link. The walk stops when there is no link or the
        /// link leads back into the pipe currently walking. A link into another pipe appends that
        /// pipe's channel and continues from its opposite end; any other owner ends the walk
        /// without adding its channel.
        /// </summary>
        private List<Channel> GetLinkChannels(Channel channel, List<Channel> channels)
        {
            channels.Add(channel);
            Channel linkChannel = channel.GetLinkChannel();

            if (linkChannel == null || this == linkChannel.Owner)
                return channels;

            if (linkChannel.Owner is TransferPipe)
            {
                channels.Add(linkChannel);
                return ((linkChannel.Owner as TransferPipe).GetLinkChannels((linkChannel.Owner as TransferPipe).GetAnotherChannel(linkChannel), channels));
            }
            return channels;
        }

        /// <summary>
        /// 获取管道一端口的表压
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        internal double GetChannelLiquidPressure(Channel channel)
        {
            // Returns 0 for a channel that is not one of this pipe's ends; otherwise the channel's
            // own Pressure.
            if (!internal_channels.ContainsValue(channel))
                return 0.0;

            return channel.Pressure;
        }
        /// <summary>
        /// 从端口 quota  开始 ，沿着几级pipe数量 最多cacheCheckPipeNum， 确定所有的连接pipe，找到某个端口是开放的， 同时找到这个端口的非管道链接
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="pipes"></param>
        /// <param name="linkChannel"></param>
        /// <param name="linkOwner"></param>
        /// <returns></returns>
        internal bool CheckPipes(Channel channel, out List<TransferPipe> pipes, out Channel linkChannel, out TransferContainer linkOwner)
        {
            List<Channel> channels = GetAnotherChannelLinkChannels(channel);
            pipes = new List<TransferPipe>();
            linkChannel = null;
            linkOwner = null;
            if (channels == null)
            {
                return false;
            }
            int num = channels.Count;
            // A list of one or no entries means the opposite end leads nowhere, so the check
            // fails.
            if (1 >= channels.Count)    //一根管子都没连
            {
                return false;
            }
          
            bool returnValue = false;
            // Each pipe-owned channel whose link has isClosed set adds its pipe and takes the next
            // entry as linkChannel; the following iteration skips that entry because it equals
            // linkChannel. A channel with IsClose set ends the loop with true. A repeated pipe, a
            // closed-link channel on a non-pipe owner, or any other channel ends it with false.
            for (int i = 0; i < num; i++)
            {
                Channel c = channels[i];
                if (c != linkChannel)
                {
                    if (c.IsClose)
                    {
                        returnValue = true;
                        break;
                    }
                    else if (channels[i].Linkdata != null && channels[i].Linkdata.isClosed)
                    {
                        if (channels[i].Owner is TransferPipe)
                        {
                            TransferPipe p = channels[i].Owner as TransferPipe;
                            if (pipes.Contains(p))
                            {
                                break;
                            }
                            pipes.Add(p);
                            // i + 2 <= num means a next entry exists; with [s1, e1, s2, e2] this
                            // sets linkChannel to e1 at i = 0 and to e2 at i = 2.
                            if (i + 2 <= num)
                            {
                                linkChannel = channels[i + 1];
                            }
                        }
                        else
                        {

                            break;
                        }

                    }
                    else
                    {
                        break;
                    }
                }
            }

            // The far-end container is reported only when the last linkChannel's link has isClosed
            // set and names a TransferContainer; otherwise linkOwner stays null.
            if (linkChannel != null && linkChannel.Linkdata != null && linkChannel.Linkdata.isClosed && linkChannel.Linkdata.linkContainer != null)
            {
                linkOwner = linkChannel.Linkdata.linkContainer;
            }


            // True only when the walk stopped at a channel with IsClose set; pipes and linkChannel
            // are filled even when the result is false.
            return returnValue;
        }


        internal override void OnDestroy()
        {
            // Links are removed before the base teardown closes the processors and unbinds the
            // engine component.
            RemoveAllLink();
            
            base.OnDestroy();
        }
        internal double GetDrugLength(double volume)
        {
            // Gives the pipe length a volume fills: a volume of 3.14e-4 in a pipe of area 3.14e-4
            // spans a length of 1.
            return volume / area;
        }
        #region owner
        public override double GetLiquidLevel(double volume)
        {
            // Gives the fill fraction regardless of orientation: 3.14e-4 in a 6.28e-4 pipe gives
            // 0.5. Returns 0 when DataHelper.CheckAmount rejects the volume or the capacity.
            if (!DataHelper.CheckAmount(volume, true) || !DataHelper.CheckAmount(ContainerVolume, false))
                return 0.0;
            return volume / ContainerVolume;
        }

        public override double GetLiquidLevel(string channelName, double angle, double volume)
        {
            // Only validates the angle, then returns the same fill fraction as the volume
            // overload.
            if (!DataHelper.CheckAngle(angle))
            {
                return 0.0;
            }
            return GetLiquidLevel(volume);
        }
        protected override double GetGasVolume()
        {
            // Gas fills the whole pipe, so FullWithGas uses ContainerVolume as its amount.
            return ContainerVolume;
        }

        #endregion  

        internal override void UpdateAddOwnerDrugID(Channel channel, string ArtID)
        {
            // IDs arriving through the end, or through a channel not on this pipe, are appended,
            // and those through the start are inserted at the front, so the list runs from start
            // to end.
            if (!internal_channels.ContainsValue(channel) || channel == endChannel)
            {
                DrugIDList.Add(ArtID);
			
                return;
            }
            if (channel == startChannel)
            {
                DrugIDList.Insert(0, ArtID);
            }
        }

    }
}
