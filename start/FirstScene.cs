// Stand-in for the Unity player's levels: the first scene ("Game") and the battle maps, their objects built blank.
using UnityEngine;

/// <summary>
/// Builds what the first scene held: the NGUI root ("Root") with its camera and the "Panel" that
/// screens are put under, the 3D camera and the sound-effect object that ObjectManage looks up by
/// tag and name, the game's App object, and the GameObject carrying the real Init, whose Start
/// opens the loading screen. A battle map holds the same UI root, its own 3D camera and the map's
/// field (the map's classes come from data/prefabs.json like a prefab's).
/// </summary>
public static class FirstScene
{
    /// <summary>The level name the game reloads it by (Application.LoadLevel("Game")).</summary>
    public const string Name = "Game";

    public static void Build()
    {
        Load(Name);
    }

    /// <summary>Builds the level Application.LoadLevel asks for.</summary>
    public static void Load(string level)
    {
        GameObject root = Make("Root", "BaseObject", null);
        root.AddComponent<UIRoot>();

        // The UI camera is the main camera: Init.QuitGame and BaseUIView use Camera.mainCamera.
        GameObject camera = Make("Camera", "MainCamera", root);
        camera.AddComponent<Camera>().orthographic = true;
        camera.AddComponent<UICamera>();

        GameObject panel = Make("Panel", "BaseObject", camera);
        panel.AddComponent<UIPanel>();

        // Common.PlayMuSicOnce plays sound effects on this object's AudioSource.
        Make("CameraEffect", "MarkObject", camera).AddComponent<AudioSource>();

        if (level != Name)
        {
            // The battle finds its camera as a base object; its Animator plays the intro clips.
            GameObject camera3D = Make("Camera3D", "BaseObject", null);
            camera3D.AddComponent<Camera>();
            camera3D.AddComponent<Animator>();
            // The anchor the pawns stand under.
            Make("PawnAnchors", "MarkObject", null);
            Object.Instantiate(Resources.Load(level));
            return;
        }

        // SceneManager.InitCamera3D and the chapter map move this camera.
        Make("Camera3D", "MarkObject", null).AddComponent<Camera>();

        // App keeps itself across level loads; a reloaded scene's copy removes itself in Awake.
        // Its LogonBase is the build's account server (LogonBase.inst adds the Android SDK's only
        // when none is there): the plain account server's, which the servers' stand-in serves.
        GameObject app = Make("App", "Untagged", null);
        app.AddComponent<App>();
        app.AddComponent<LogonWelleVel>();
        Make("Init", "Untagged", null).AddComponent<Init>();
    }

    static GameObject Make(string name, string tag, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }
}
