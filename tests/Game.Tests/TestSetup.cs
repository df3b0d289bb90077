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
    [ModuleInitializer]
    internal static void PickFreePorts()
    {
        TcpListener http = new TcpListener(IPAddress.Loopback, 0);
        TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
        http.Start();
        tcp.Start();
        int httpPort = ((IPEndPoint)http.LocalEndpoint).Port;
        int tcpPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
        http.Stop();
        tcp.Stop();
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "data", "settings.json"),
            "{\"host\":\"127.0.0.1\",\"httpPort\":" + httpPort + ",\"tcpPort\":" + tcpPort + "}");
    }
}
