/*
 * Describes one connection read from JSON: which channel of one container joins which channel of
 * another, at what height, and whether the join may be taken apart afterwards. The JSON key
 * Container fills Owner and LinkContainer fills LinkOwner; the other keys match their field names.
 */
using LitJson;

namespace RalvoRo.ChemistryContainer
{
    class ContainerLinkData
    {
        /// <summary>
        /// These constants name the JSON fields, so changing one changes which config key is read.
        /// </summary>
        private const string Key_LINKTYPE = "LinkType";
        private const string Key_CONTAINER = "Container";
        private const string Key_CHANNEL = "Channel";
        private const string Key_LINKCONTAINER = "LinkContainer";
        private const string Key_LINKCHANNEL = "LinkChannel";
        private const string Key_LINKHEIGHT = "LinkHeight";
        private const string Key_ISCLOSE = "IsClose";

        public string LinkType;//链接类型
        public string Owner;//拥有者
        public string Channel;//拥有者所属管道
        public string LinkOwner;//链接者
        public string LinkChannel;//链接者所属管道
        public double LinkHeight;//链接者高度
        public bool IsClose;//链接后是否不允许拆开

        public ContainerLinkData(JsonData jsonData)
        {
            SetJsonData(jsonData);
        }

        /// <summary>
        /// Only keys present are copied, so a missing IsClose leaves the link separable (false), a
        /// missing LinkHeight stays 0 and missing names stay null. Calling this again overwrites
        /// just the keys it is given.
        /// </summary>
        public void SetJsonData(JsonData jsonDatas)
        {
            if (jsonDatas.ContainsKey(Key_LINKTYPE))
            {
                this.LinkType = (string)jsonDatas[Key_LINKTYPE];
            }
            if (jsonDatas.ContainsKey(Key_CONTAINER))
            {
                this.Owner = (string)jsonDatas[Key_CONTAINER];
            }
            if (jsonDatas.ContainsKey(Key_CHANNEL))
            {
                this.Channel = (string)jsonDatas[Key_CHANNEL];
            }
            if (jsonDatas.ContainsKey(Key_LINKCONTAINER))
            {
                this.LinkOwner = (string)jsonDatas[Key_LINKCONTAINER];
            }
            if (jsonDatas.ContainsKey(Key_LINKCHANNEL))
            {
                this.LinkChannel = (string)jsonDatas[Key_LINKCHANNEL];
            }
            if (jsonDatas.ContainsKey(Key_LINKHEIGHT))
            {
                this.LinkHeight = (double)jsonDatas[Key_LINKHEIGHT];
            }
            if (jsonDatas.ContainsKey(Key_ISCLOSE))
            {
                this.IsClose = (bool)jsonDatas[Key_ISCLOSE];
            }
        }
    }
}
