// Stand-in for the room manager that 157's LoadManager asks for an action server (ServerConfig.json's LoginIp names
// http://HOST/room):
//   POST action_servers {"player_id":P,"action_id":GAME} -> {"action_server_id":ID,"server_ip":"localhost","port":N,
//        "player_id":P,"action_id":GAME,"status":1}: the same server for a game, kept in DATA/room/servers.json
//        (ports handed out from 9000 on), the player added to it.
// and for the room manager of 089's remote control (its HostConfig.json's RoomManagerHost names http://HOST/room), each
// call with a MAC Authorization header (401 without):
//   POST v0.1/c/pptshells {"machine_key":K}                 -> {"ppt_shell_id":ID}: the same id for the same machine key
//        (kept in DATA/room/pptshells.json)
//   POST v0.1/c/pptshells/ID/controller {"machine_key":K}   -> {"controller_id":C}: the PPT shell's controller id
//   GET  v0.1/c/pptshells/ID/connection                     -> {"domain","ip","port","secure_code"}: the room server of
//        this program (RoomServer.cs, started on first ask, on the address this request reached) and the shell's code
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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
            })
            .Add("POST", @"v0\.1/c/pptshells", (call, m) =>
            {
                if (!SignedIn(call)) return;
                string machineKey = (string)call.Body["machine_key"] ?? "";
                var shells = call.Load("pptshells");
                var shell = call.Find(shells, "machine_key", machineKey);
                if (shell == null)
                {
                    shell = new JObject
                    {
                        ["ppt_shell_id"] = Guid.NewGuid().ToString("N"),
                        ["machine_key"] = machineKey,
                        ["controller_id"] = Guid.NewGuid().ToString("N"),
                    };
                    shells.Add(shell);
                    call.Save("pptshells", shells);
                }
                call.Reply(new JObject { ["ppt_shell_id"] = shell["ppt_shell_id"] });
            })
            .Add("POST", @"v0\.1/c/pptshells/([^/]+)/controller", (call, m) =>
            {
                var shell = Shell(call, m.Groups[1].Value);
                if (shell != null) call.Reply(new JObject { ["controller_id"] = shell["controller_id"] });
            })
            .Add("GET", @"v0\.1/c/pptshells/([^/]+)/connection", (call, m) =>
            {
                var shell = Shell(call, m.Groups[1].Value);
                if (shell == null) return;
                IPAddress address = call.Context.Request.LocalEndPoint.Address;
                if (address.AddressFamily != AddressFamily.InterNetwork) address = IPAddress.Loopback;
                var server = RoomServer.Get(address, call.Folder);
                call.Reply(new JObject
                {
                    ["domain"] = call.Context.Request.Url.Host,
                    ["ip"] = server.Address.ToString(),
                    ["port"] = server.Port.ToString(),
                    ["secure_code"] = server.SecureCode((string)shell["ppt_shell_id"]),
                });
            });

        private static bool SignedIn(JsonCall call)
        {
            if (call.User != "visitor") return true;
            call.Error(401, "ROOM/UNAUTHORIZED", "no MAC Authorization header");
            return false;
        }

        /// <summary>The PPT shell of id (answered 401 or 404 and null when the call is not signed or the id unknown).</summary>
        private static JObject Shell(JsonCall call, string id)
        {
            if (!SignedIn(call)) return null;
            var shell = call.Find(call.Load("pptshells"), "ppt_shell_id", id);
            if (shell == null) call.Error(404, "ROOM/PPTSHELL_NOT_FOUND", "no PPT shell " + id);
            return shell;
        }

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            Routes.Dispatch(new JsonCall(context, path, folder));
        }
    }
}
