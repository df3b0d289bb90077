using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// A fresh run of the program against the servers' stand-in, started in-process, and the player's
// way from the first scene to the home screen, the buttons' handlers sent as the prefabs' wiring
// sent them.
public sealed class Play : IDisposable
{
    readonly string runDir = Path.Combine(Path.GetTempPath(), "gs-" + Guid.NewGuid().ToString("N"));
    readonly GameServer.Server server;

    public Play()
    {
        EngineLoop.Reset();
        // The battles' chances drawn the same in every run, so that a test's fight ends as it did.
        UnityEngine.Random.seed = 1;
        // A fresh run: Init's first Start opens the loading screen.
        typeof(Init).GetField("isFirstLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        ServerSettings.Apply();
        // Application.LoadLevel builds the level the game asks for (a battle map), as the start does.
        EngineLoop.LoadScene = FirstScene.Load;
        server = new GameServer.Server(Path.Combine(AppContext.BaseDirectory, "data"), runDir);
        server.Start();
        // A fresh run keeps no account from an earlier run (the game would log in with it at once).
        Cookie.Set("Username", string.Empty);
        Cookie.Set("Password", string.Empty);
        FirstScene.Build();
        // The log-in screen is up when the logon server's announcement has come; if not, the
        // servers are stopped for the next test.
        if (!Frames(() => ObjectManage.GetBaseObject("Panel").GetComponentInChildren<AnnouncementCtrl>() != null))
        {
            Dispose();
            Assert.Fail("no log-in screen");
        }
    }

    public GameServer.Server Server { get { return server; } }

    public LogonManagerCtrl Manager { get { return LogonManagerCtrl.inst; } }

    /// <summary>Registers a new account on the log-in screen; the account server logs it in.</summary>
    public void Register(string account, string password)
    {
        Manager.HideAll();
        Manager.logonAccountCtrl.Show();
        Manager.logonAccountCtrl.SendMessage("OnClickBuildNewAccount", Manager.logonAccountCtrl.gameObject);
        Manager.logonRegisterCtrl.username.text = account;
        Manager.logonRegisterCtrl.password.text = password;
        Manager.logonRegisterCtrl.confirmPass.text = password;
        Manager.logonRegisterCtrl.SendMessage("OnClickRegist", Manager.logonRegisterCtrl.gameObject);
        Assert.True(Frames(() => LogonBase.inst.HasVerifySuccess));
    }

    /// <summary>Logs in by account, picks server 1 from the list, creates the role and waits for home.</summary>
    public void LogInAndCreateRole(string account, string password, string nickName)
    {
        LogIn(account, password);
        // No role yet: the log-in screens give way to the role creation.
        Assert.True(Frames(() => !Manager.logonQuickCtrl.gameObject.activeSelf));
        Manager.roleCreateCtrl.txtNickname.text = nickName;
        Manager.roleCreateCtrl.OnClickOk();
        Assert.True(Frames(() => ObjectManage.GetBaseObject("Panel").GetComponentInChildren<HomeScene>() != null));
    }

    /// <summary>Logs in by account, picks server 1 from the list and logs in to it.</summary>
    public void LogIn(string account, string password)
    {
        Manager.HideAll();
        Manager.logonAccountCtrl.Show();
        Manager.logonAccountCtrl.username.text = account;
        Manager.logonAccountCtrl.password.text = password;
        Manager.logonAccountCtrl.SendMessage("OnClickConfirm", Manager.logonAccountCtrl.gameObject);
        Assert.True(Frames(() => LogonBase.inst.HasVerifySuccess));
        EnterServer1();
    }

    // Picks server 1 from the list on the quick log-in screen and logs in.
    void EnterServer1()
    {
        Manager.logonQuickCtrl.SendMessage("OnClickChangeServer", Manager.logonQuickCtrl.gameObject);
        ServerItemCtrl item = null;
        Assert.True(Frames(() => (item = Array.Find(ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<ServerItemCtrl>(), i => i.svr.id == 1)) != null));
        UICamera.Notify(item.gameObject, "OnClick", null);
        Assert.Equal("1:Local", Manager.logonQuickCtrl.lbServer.text);

        Manager.logonQuickCtrl.SendMessage("OnClickLoginQuick", Manager.logonQuickCtrl.gameObject);
    }

    /// <summary>
    /// The player logs out and starts the game again, the servers' stand-in still running: the
    /// game logs in with the account it keeps once the announcement is read, and the player enters
    /// server 1 to the home screen.
    /// </summary>
    public void NextSession()
    {
        SceneManager.GetInstance().ClearClient();
        EngineLoop.Reset();
        typeof(Init).GetField("isFirstLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        EngineLoop.LoadScene = FirstScene.Load;
        FirstScene.Build();
        AnnouncementCtrl announcement = null;
        Assert.True(Frames(() => (announcement = ObjectManage.GetBaseObject("Panel").GetComponentInChildren<AnnouncementCtrl>()) != null));
        announcement.SendMessage("OnClickConfirm");
        Assert.True(Frames(() => LogonBase.inst.HasVerifySuccess));
        EnterServer1();
        Assert.True(Frames(() => ObjectManage.GetBaseObject("Panel").GetComponentInChildren<HomeScene>() != null));
    }

    /// <summary>
    /// A player on the home screen with the new-player guide behind him: the test's own setup
    /// stores the record of a role made in an earlier session whose guided first battle gave him
    /// experience (the guide is for a level 1 player without any), and he logs in to it.
    /// </summary>
    public static Play AtHome()
    {
        Play play = new Play();
        try
        {
            string account = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
            play.Register(account, "secret1");
            long uid = RoleData.Own().UserID;
            Dictionary<string, object> player = (Dictionary<string, object>)GameServer.JsonText.Read(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "server", "player_new.json")));
            player["player_id"] = uid;
            player["nick_name"] = "Hero" + account.Substring(1, 6);
            player["exp"] = 10L;
            play.server.Store.SavePlayer(uid, player);
            play.LogIn(account, "secret1");
            Assert.True(Frames(() => ObjectManage.GetBaseObject("Panel").GetComponentInChildren<HomeScene>() != null));
            return play;
        }
        catch
        {
            // The servers are stopped, so that the next test can start its own.
            play.Dispose();
            throw;
        }
    }

    /// <summary>The test's own setup of the player's stored record; the client reloads it (2,220).</summary>
    public void ChangePlayer(Action<Dictionary<string, object>> change)
    {
        long uid = RoleData.Own().UserID;
        Dictionary<string, object> player = server.Store.GetPlayer(uid);
        change(player);
        server.Store.SavePlayer(uid, player);
        bool done = false;
        DataHelper.GetInstance().UpdatePlayerInfoAsync((m, s, rst) => done = true);
        Assert.True(Frames(() => done));
    }

    /// <summary>The player's record as the servers' stand-in keeps it.</summary>
    public Dictionary<string, object> Stored()
    {
        return server.Store.GetPlayer(RoleData.Own().UserID);
    }

    // A component of the screens under the UI root.
    public static T Find<T>() where T : Component
    {
        return ObjectManage.GetBaseObject("Panel").GetComponentInChildren<T>();
    }

    public static T[] FindAll<T>() where T : Component
    {
        return ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<T>();
    }

    // A battle's result continued, then its statistics' way back to the screen the battle came from.
    public static void LeaveResult(FinallyDialogCtrl result)
    {
        result.SendMessage("OnClickBtnGoOn");
        BattleAccountViewCtrl account = null;
        Assert.True(Frames(() => ObjectManage.GetBaseObject("Panel") != null && (account = Find<BattleAccountViewCtrl>()) != null));
        account.SendMessage("OnClickReturn");
    }

    // The frame loop with real time passing for the network, for up to 30 seconds.
    public static bool Frames(Func<bool> done)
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

    public void Dispose()
    {
        // Logging out clears the player's data and the connection, as the game does.
        SceneManager.GetInstance().ClearClient();
        // The process ends with the run: no screen's back-key handler is left for the next one.
        SceneManager.onWillReturnScene = null;
        server.Stop();
        // A reply parked before the logout is dropped, so that the next run's poll does not take it.
        DataHelper.GetInstance().PopReadData();
        EngineLoop.Reset();
        // A request that came before the stop may still be saving its player.
        for (int tries = 1; ; tries++)
        {
            try
            {
                Directory.Delete(runDir, true);
                return;
            }
            catch (IOException) when (tries < 20)
            {
                Thread.Sleep(50);
            }
        }
    }
}
