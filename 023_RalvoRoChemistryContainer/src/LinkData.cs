/*
 * Records what a channel is joined to: the link type, the linked channel, an optional
 * TransferContainer (null when the three-argument constructor is used), an isClosed flag and a
 * pressure that stays 0 until SetPressure is called. After construction, values change only
 * through the internal setters.
 */
namespace RalvoRo.ChemistryContainer
{
    class LinkData
    {
        public Channel linkChannel { get; private set; }

        public TransferContainer linkContainer { get; private set; }

        public LinkType linkType { get; private set; }

        public bool isClosed { get; private set; }

        /// <summary>
        /// 表压 pa
        /// </summary>
        public double pressure { get; private set; }

        public LinkData(LinkType linkType, Channel linkChannel, bool isClosed)
        {
            this.linkType = linkType;
            this.linkChannel = linkChannel;
            this.isClosed = isClosed;
        }



        public LinkData(LinkType linkType, TransferContainer linkContainer, Channel linkChannel, bool isClosed)
        {
            this.linkType = linkType;
            this.linkContainer = linkContainer;
            this.linkChannel = linkChannel;
            this.isClosed = isClosed;
        }


        /// <summary>
        /// Returns true and logs only on a real change, so passing the current value again returns
        /// false without logging.
        /// </summary>
        internal bool SetClosed(bool isClosed)
        {
            if (this.isClosed != isClosed)
            {
                this.isClosed = isClosed;
                Logger.InfoLog("Link isClosed: {0}", isClosed.ToString());
                return true;
            }
            return false;
        }


        internal void SetPressure(double pressure)
        {
            this.pressure = pressure;
        }
    }
}
