// Stand-in replacing the collection server, for this project's tests and tries on Linux/Mono.
// It answers the URLs the client calls from plain files in a
// data folder, and listens on 127.0.0.1 only.
//
// Start: dotnet run --project stubs/server -- <port> <datafolder>
// e.g.   cp -r stubs/server/data /tmp/srvdata && dotnet run --project stubs/server -- 8765 /tmp/srvdata
// The client is then pointed at http://127.0.0.1:8765/ (sample user admin, password admin).
namespace StandInServer
{
    using System;
    using System.IO;

    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: StandInServer <port> <datafolder>");
                return 2;
            }
            int port = Convert.ToInt32(args[0]);
            string dataFolder = Path.GetFullPath(args[1]);
            if (!Directory.Exists(dataFolder))
            {
                Console.Error.WriteLine("data folder not found: " + dataFolder);
                return 2;
            }
            DataStore store = new DataStore(dataFolder);
            Endpoints endpoints = new Endpoints(store);
            HttpServer server = new HttpServer(port, endpoints, store);
            Console.WriteLine("collection server stand-in on http://127.0.0.1:{0}/ with data {1}", port, dataFolder);
            server.Run();
            return 0;
        }
    }
}
