using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in keeps one scene and one clock, as the player does, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
    // The servers' stand-in and the client meet on two ports that are free on this machine, written
    // in the test run's own data/settings.json, so that another run on the machine does not collide.
    // They are taken below the system's range for outgoing connections, so that a connection made
    // while no test's servers listen (the build's, the client's own) cannot hold them.
    [ModuleInitializer]
    internal static void PickFreePorts()
    {
        int httpPort = FreePort(0);
        int tcpPort = FreePort(httpPort);
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "data", "settings.json"),
            "{\"host\":\"127.0.0.1\",\"httpPort\":" + httpPort + ",\"tcpPort\":" + tcpPort + "}");
    }

    static int FreePort(int taken)
    {
        Random random = new Random();
        while (true)
        {
            int port = random.Next(20000, 32768);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
                listener.Stop();
                if (port != taken)
                {
                    return port;
                }
            }
            catch (SocketException)
            {
            }
        }
    }
}
