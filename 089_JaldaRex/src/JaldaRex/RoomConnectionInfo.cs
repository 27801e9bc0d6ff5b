namespace JaldaRex
{
    public class RoomConnectionInfo
    {
        /// <summary>
        /// 服务器域名
        /// </summary>
        public string domain;
        /// <summary>
        /// 服务器IP
        /// </summary>
        public string ip;
        /// <summary>
        /// 服务器端口
        /// </summary>
        public string port;

        /// <summary>
        /// 加入房间安全码
        /// </summary>
        public string secureCode;

        public override string ToString()
        {
            // The output includes the secure code, so this string holds the room's join
            // credential.
            return string.Format("域名：{0} 服务器Ip：{1} 服务器端口号：{2} 安全码：{3}", domain, ip, port, secureCode);
        }
    }
}
