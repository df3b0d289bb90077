using System.Reflection;
using UnityEngine;
using Xunit;

// The start as the program runs it: the first scene's real Init, driven by frames, opens the
// loading screen under the scene's Panel; a typed drag moves a card in the formation.
public class StartTests
{
    [Fact]
    public void FirstSceneOpensTheLoadingScreen()
    {
        EngineLoop.Reset();
        // A fresh run of the program: Init's first Start opens the loading screen.
        typeof(Init).GetField("isFirstLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        ServerSettings.Apply();
        FirstScene.Build();

        // Long enough for the second splash's 2 seconds.
        for (int i = 0; i < 30; i++)
        {
            EngineLoop.Frame(0.1f);
        }

        GameObject panel = ObjectManage.GetBaseObject("Panel");
        Assert.NotNull(Init.instance);
        Assert.NotNull(panel.GetComponentInChildren<LoadingClientSceneNew>());
        Assert.Contains("LoadingClientSceneNew", Program.Tree());
    }

    [Fact]
    public void TypedDragMovesACardInTheFormationAndTheServerKeepsIt()
    {
        using (Play play = Play.AtHome())
        {
            HomeScene home = ObjectManage.GetBaseObject("Panel").GetComponentInChildren<HomeScene>();
            home.SendMessage("OnClickBtnPrepare", home.btnPrepare);
            CardGroupEditBehaviour edit = null;
            Assert.True(Play.Frames(() => (edit = ObjectManage.GetBaseObject("Panel").GetComponentInChildren<CardGroupEditBehaviour>()) != null));
            edit.SendMessage("OnClickFormation");
            Assert.True(Play.Frames(() => Program.Tree().Contains("FormationLine(Clone)")));

            // The third line bounds the back row: the card dropped there stands in column 0, row 2.
            Program.Run("drag card_simple(Clone) FormationLine(Clone)#3");
            Assert.Equal(new Vector2(0f, 2f), CardSystem.GetInstance().CurrentCardList.pos[0]);
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            long uid = RoleData.Own().UserID;
            Assert.True(Play.Frames(() => GameServer.JsonText.Write(play.Server.Store.GetPlayer(uid)["groups"]).StartsWith("{\"1\":{\"cards\":[1,\"\",\"\",1,0,2,")));
        }
    }
}
