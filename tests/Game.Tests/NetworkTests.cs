using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DataResource;
using FenteNo;
using UnityEngine;
using Xunit;

// The network layer against the servers' stand-in, as the client joins them: DataHelper connects
// through NetService/TcpModule, sends a request, and the reply is read as NetLoading dispatches it.
public class NetworkTests
{
    [Fact]
    public void DataHelperGetsTheServerListFromTheStandIn()
    {
        ServerSettings.Apply();
        string runDir = Path.Combine(Path.GetTempPath(), "gs-" + Guid.NewGuid().ToString("N"));
        GameServer.Server server = new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "data"), runDir);
        server.Start();
        try
        {
            // DataHelper stamps each request with LogonBase.inst's platform, found on the App object.
            GameObject app = new GameObject("App");
            app.AddComponent<App>();
            app.AddComponent<LogonWelleVel>();

            DataHelper helper = DataHelper.GetInstance();
            bool connected = false;
            helper.CreateConnect(new ServerInfoModel(1, "1", "Login1", ServerSettings.Host, ServerSettings.TcpPort, 0, 0, 1),
                delegate() { connected = true; });
            Assert.True(Poll(delegate()
            {
                if (helper.PopConnected) helper.onConnectedSuccess();
                return connected;
            }));

            List<ServerInfoModel> servers = null;
            ServerInfoModel.InitGameSvrInfo(delegate(List<ServerInfoModel> svrs) { servers = svrs; }, null);
            NetReadJsonEventArgs reply = null;
            Assert.True(Poll(delegate() { return (reply = helper.PopReadData()) != null; }));
            DataHelper.onRequestSuccess(reply.wMainCmd, reply.wSubCmd, EDJson.Json.Deserialize(reply.szJson) as Dictionary<string, object>);

            Assert.Equal(1, reply.wMainCmd);
            Assert.Equal(30, reply.wSubCmd);
            Assert.Equal(2, servers.Count);
            Assert.Equal("127.0.0.1", servers[0].ip);
            Assert.Equal(ServerSettings.TcpPort, servers[0].port);
            Assert.Equal("1:Local", servers[0].svrName);
            Assert.Equal(DataHelper.NetState.Idle, DataHelper.netState);
        }
        finally
        {
            DataHelper.GetInstance().Clear();
            server.Stop();
            Directory.Delete(runDir, true);
        }
    }

    // The frame loop's part: check once per frame for up to five seconds.
    static bool Poll(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < 5000)
        {
            if (done()) return true;
            Thread.Sleep(15);
        }
        return false;
    }
}
