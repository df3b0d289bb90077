using System;
using Xunit;

// The account job as a player goes through it, from the first scene against the servers' stand-in:
// register, log in, pick a server in the server list, log in to it, create a role, reach home.
public class AccountTests
{
    [Fact]
    public void NewPlayerRegistersPicksServerCreatesRoleAndReachesHome()
    {
        using (Play play = new Play())
        {
            string account = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
            play.Register(account, "secret1");
            // The role creation panel waits off the log-in screen until a role is to be created.
            Assert.False(play.Manager.roleCreateCtrl.gameObject.activeSelf);

            // A wrong password is refused by the account server.
            string error = null;
            LogonBase.inst.Logon(account, "wrong1", null, err => error = err);
            Assert.True(Play.Frames(() => error != null));
            Assert.False(LogonBase.inst.HasVerifySuccess);

            // Within the 12 characters a name may have.
            string nickName = "Hero" + account.Substring(1, 6);
            play.LogInAndCreateRole(account, "secret1", nickName);
            Assert.Equal(nickName, RoleData.Own().NickName);
            Assert.Equal(RoleData.Own().UserID, RoleData.Own().PlayerID);
        }
    }

    [Fact]
    public void PasswordWithAmpersandLogsInAfterRegistering()
    {
        using (Play play = new Play())
        {
            // The account server gets the whole password, not the part before the "&".
            string account = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
            play.Register(account, "se&cret1");
            play.LogIn(account, "se&cret1");
        }
    }
}
