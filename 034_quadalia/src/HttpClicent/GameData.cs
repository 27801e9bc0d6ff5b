/*
 * Holds plain data types; HostConfig carries host, area, language and MMO server settings as
 * strings, which EbArgsMgr fills from a JSON config file.
 */
namespace quadalia.HttpClicent
{
	public class GameData
	{
	}

	public class HostConfig
	{
		public string NdrHost;
		public string CsHost;
		public string UcHost;
		public string BsHost;
		public string BsArea;
		public string BsLanguage;
		public string MmoServer;
		public string MmoPort;
		public string LobbyArea;
		public string LobbyLanguage;

	}

}
