using UnityEngine;
using Xunit;

// Screens open as the program opens them: App.Forward hands the path to SceneManager, which
// builds the prefab under the scene's Panel, and the engine's frames run its controller.
public class FrameTests
{
    [Fact]
    public void ForwardOpensSettingsScreenShowingTheSoundSwitch()
    {
        EngineLoop.Reset();
        FirstScene.Build();
        // Without Init, whose Start would open the loading screen over this one.
        Object.DestroyImmediate(GameObject.Find("Init"));
        new GameObject("App").AddComponent<App>();
        SoundSystem.GetInstance().IsEnableBackgroundMusic = false;

        App.Forward(Scenes.SystemSetting);
        for (int i = 0; i < 5; i++)
        {
            EngineLoop.Frame(0.1f);
        }

        MenuNew menu = ObjectManage.GetBaseObject("Panel").GetComponentInChildren<MenuNew>();
        Assert.NotNull(menu);
        // Start hid the buttons the prefab shows; OnEnable set the switches from PlayerPrefs.
        Assert.False(menu.btnSetpx.activeSelf);
        Assert.True(menu.goGameMusicOff.GetComponent<UICheckbox>().isChecked);
        Assert.False(menu.goGameMusicOn.GetComponent<UICheckbox>().isChecked);
        Assert.Equal(Scenes.SystemSetting, SceneManager.GetInstance().CurSceneCmd);
    }
}
