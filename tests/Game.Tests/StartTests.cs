using System.Reflection;
using UnityEngine;
using Xunit;

// The start as the program runs it: the first scene's real Init, driven by frames, opens the
// loading screen under the scene's Panel.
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
}
