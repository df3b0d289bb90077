// Stand-in for the game's servers: starts them on 127.0.0.1 with the ports in data/settings.json
// and runs until Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
            string runDir = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "run");
            Server server = new Server(dataDir, runDir);
            server.Start();
            Console.WriteLine("GameServer: http " + server.HttpRoot + "  tcp " + server.Host + ":" + server.TcpPort + "  run folder " + runDir);

            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.WaitOne();
            server.Stop();
        }
    }
}
