using UnityEngine;

/// <summary>
/// The level map of a chapter, shared by the campaign (LevelController) and the special
/// instances (CopyController): the map's background and the parent of its level buttons, and the
/// static state the chapter map and the level buttons hand each other.
/// </summary>
public class BaseController : MonoBehaviour
{
    /// <summary>
    /// The map that was set up last, campaign or instance.
    /// </summary>
    public static BaseController Instance;

    /// <summary>
    /// False while the camera moves between the chapter map and a level map; clicks wait for it.
    /// </summary>
    public static bool IsMoveEnd = true;

    /// <summary>
    /// False from entering a level map until the player is back on the chapter map.
    /// </summary>
    public static bool IsBack = true;

    /// <summary>
    /// Asks the map to open the city panel of the level last shown (level, on autoLevel's button).
    /// </summary>
    public static bool isAutoShowCityDash = false;
    public static LevelModel level;
    public static GameObject autoLevel;

    /// <summary>
    /// The background texture of the open level map, released on the way back.
    /// </summary>
    public static string path_bg;
    public static GameObject background;

    public GameObject MapBackground;
    public GameObject ob;               // the parent of the level buttons
    public GameObject camera;           // the camera moved between the maps

    protected Transform tr;
    protected GameObject go;

    protected void Awake()
    {
        tr = transform;
    }

    protected void Start()
    {
        background = MapBackground;
    }

    protected void OnEnable()
    {
        Instance = this;
    }

    protected void OnDisable()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Makes this the map the level buttons of the chapter are laid on.
    /// </summary>
    public void FromChapterToLevel(ChapterBaseModel chapter)
    {
        Instance = this;
        background = MapBackground;
    }

    /// <summary>
    /// Takes the level buttons off the map on the way back to the chapter map.
    /// </summary>
    public void DestoryLevelByLevelToChapter()
    {
        Common.ClearAllOldContents(ob.transform);
    }
}
