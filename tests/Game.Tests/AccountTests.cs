using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The account job as a player goes through it, from the first scene against the servers' stand-in:
// register, log in, pick a server in the server list, log in to it, create a role, reach home.
// The buttons' handlers are sent as the prefabs' UIButtonMessage wiring sent them.
public class AccountTests
{
    [Fact]
    public void NewPlayerRegistersPicksServerCreatesRoleAndReachesHome()
    {
        string runDir = Path.Combine(Path.GetTempPath(), "gs-" + Guid.NewGuid().ToString("N"));
        EngineLoop.Reset();
        // A fresh run of the program: Init's first Start opens the loading screen.
        typeof(Init).GetField("isFirstLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        ServerSettings.Apply();
        GameServer.Server server = new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "data"), runDir);
        server.Start();
        try
        {
            FirstScene.Build();
            // The log-in screen is up when the logon server's announcement has come.
            Assert.True(Frames(() => ObjectManage.GetBaseObject("Panel").GetComponentInChildren<AnnouncementCtrl>() != null));
            LogonManagerCtrl manager = LogonManagerCtrl.inst;
            string account = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);

            manager.HideAll();
            manager.logonAccountCtrl.Show();
            manager.logonAccountCtrl.SendMessage("OnClickBuildNewAccount", manager.logonAccountCtrl.gameObject);
            manager.logonRegisterCtrl.username.text = account;
            manager.logonRegisterCtrl.password.text = "secret1";
            manager.logonRegisterCtrl.confirmPass.text = "secret1";
            manager.logonRegisterCtrl.SendMessage("OnClickRegist", manager.logonRegisterCtrl.gameObject);
            Assert.True(Frames(() => LogonBase.inst.HasVerifySuccess));
            // A wrong password is refused by the account server.
            string error = null;
            LogonBase.inst.Logon(account, "wrong1", null, err => error = err);
            Assert.True(Frames(() => error != null));
            Assert.False(LogonBase.inst.HasVerifySuccess);

            manager.HideAll();
            manager.logonAccountCtrl.Show();
            manager.logonAccountCtrl.username.text = account;
            manager.logonAccountCtrl.password.text = "secret1";
            manager.logonAccountCtrl.SendMessage("OnClickConfirm", manager.logonAccountCtrl.gameObject);
            Assert.True(Frames(() => LogonBase.inst.HasVerifySuccess));

            // The server list: the item of server 1 is clicked.
            manager.logonQuickCtrl.SendMessage("OnClickChangeServer", manager.logonQuickCtrl.gameObject);
            ServerItemCtrl item = null;
            Assert.True(Frames(() => (item = Array.Find(ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<ServerItemCtrl>(), i => i.svr.id == 1)) != null));
            UICamera.Notify(item.gameObject, "OnClick", null);
            Assert.Equal("1:Local", manager.logonQuickCtrl.lbServer.text);

            manager.logonQuickCtrl.SendMessage("OnClickLoginQuick", manager.logonQuickCtrl.gameObject);
            // No role yet: the log-in screens give way to the role creation.
            Assert.True(Frames(() => !manager.logonQuickCtrl.gameObject.activeSelf));

            // Within the 12 characters a name may have.
            string nickName = "Hero" + account.Substring(1, 6);
            manager.roleCreateCtrl.txtNickname.text = nickName;
            manager.roleCreateCtrl.OnClickOk();
            Assert.True(Frames(() => ObjectManage.GetBaseObject("Panel").GetComponentInChildren<HomeScene>() != null));
            Assert.Equal(nickName, RoleData.Own().NickName);
            Assert.Equal(RoleData.Own().UserID, RoleData.Own().PlayerID);
        }
        finally
        {
            // Logging out clears the player's data and the connection, as the game does.
            SceneManager.GetInstance().ClearClient();
            server.Stop();
            EngineLoop.Reset();
            Directory.Delete(runDir, true);
        }
    }

    // The frame loop with real time passing for the network, for up to 30 seconds.
    static bool Frames(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.ElapsedMilliseconds < 30000)
        {
            EngineLoop.Frame(0.1f);
            if (done()) return true;
            Thread.Sleep(10);
        }
        return false;
    }
}
