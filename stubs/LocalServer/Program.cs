// Stand-in for the servers the parts talk to over HTTP (see Server.cs).
// mono out/LocalServer.exe PORT DATA_FOLDER: serves every service on http://localhost:PORT/SERVICE/..., keeping what it
// stores under DATA_FOLDER/SERVICE; PORT 0 takes a free port. Prints the address, then serves until it is stopped.
using System;
using System.Threading;

namespace LocalServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono out/LocalServer.exe PORT DATA_FOLDER");
                return 2;
            }
            var server = new Server(args[1]);
            Console.WriteLine("LocalServer listening on " + server.Start(port) + " (" + string.Join(", ", server.Services) + ")");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
