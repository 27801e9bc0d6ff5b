// Stand-in for the room manager that 157's LoadManager asks for an action server (ServerConfig.json's LoginIp names
// http://HOST/room):
//   POST action_servers {"player_id":P,"action_id":GAME} -> {"action_server_id":ID,"server_ip":"localhost","port":N,
//        "player_id":P,"action_id":GAME,"status":1}: the same server for a game, kept in DATA/room/servers.json
//        (ports handed out from 9000 on), the player added to it.
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class RoomHandler : IServiceHandler
    {
        public string Service => "room";

        private static readonly JsonRoutes Routes = new JsonRoutes()
            .Add("POST", "action_servers", (call, m) =>
            {
                var body = call.Body;
                string game = (string)body["action_id"] ?? "";
                string player = (string)body["player_id"] ?? "";
                if (game.Length == 0)
                {
                    call.Error(400, "ROOM/INVALID_ARGUMENT", "no action_id");
                    return;
                }
                var servers = call.Load("servers");
                var server = call.Find(servers, "action_id", game);
                if (server == null)
                {
                    server = new JObject
                    {
                        ["action_server_id"] = "as" + (servers.Count + 1),
                        ["server_ip"] = "localhost",
                        ["port"] = 9000 + servers.Count,
                        ["action_id"] = game,
                        ["players"] = new JArray(),
                    };
                    servers.Add(server);
                }
                var players = (JArray)server["players"];
                if (!players.Any(p => (string)p == player)) players.Add(player);
                call.Save("servers", servers);
                uint id;
                call.Reply(new JObject
                {
                    ["action_server_id"] = server["action_server_id"],
                    ["server_ip"] = server["server_ip"],
                    ["port"] = server["port"],
                    ["player_id"] = uint.TryParse(player, out id) ? id : 0,
                    ["action_id"] = game,
                    ["status"] = 1,
                });
            });

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            Routes.Dispatch(new JsonCall(context, path, folder));
        }
    }
}
