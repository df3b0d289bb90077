/*
 * Shows one copy level. Assigning Copy sets the label, starts loading the background icon, resizes
 * the collider and records the level and this object in BaseController's static level and
 * autoLevel. A click stores the level as LevelModel.CurrentLevel and compares the player's level
 * with the requirement for its difficulty. It then either shows a mini alert or opens the city
 * info dialog for this object. CopyController and CopyPreControl fill the Copy* requirement fields
 * before setting Copy.
 */
using System;
using UnityEngine;

public class CopyModelController : Controller
{
    #region Public Fields

    public GameObject Background;

    public GameObject Name;

    public GameObject btnImageButton;

    #endregion

    #region Private Fields

    private LevelModel _copy;
    #endregion

    #region Public Props

    public LevelModel Copy
    {
        set
        {
            _copy = value;
            Refresh();
        }

        get
        {
            return _copy;
        }
    }
    #endregion

    #region Init

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(btnImageButton).onClick = OnClickImageButton;
    }
    #endregion

    #region Overrides

    void Update()
    {
    }

    // Refresh the UI with the current Model data
    private void Refresh()
    {
        // The level name is replaced by a localized difficulty label when Diffcult is "1", "2" or
        // "3"; any other value keeps the name.
        Name.GetComponent<UILabel>().text = Copy.Name;
        switch (Copy.Diffcult)
        {
            case "1":
                Name.GetComponent<UILabel>().text = Strings._(Strings.CopyDiffcult[0], true);
                break;
            case "2":
                Name.GetComponent<UILabel>().text = Strings._(Strings.CopyDiffcult[1], true);
                break;
            case "3":
                Name.GetComponent<UILabel>().text = Strings._(Strings.CopyDiffcult[2], true);
                break;
        }
        SetLevelBackground();
        // Every Refresh overwrites these statics, so the last level assigned wins, as with the
        // final level in CopyController's loop.
        BaseController.level = Copy;
        BaseController.autoLevel = this.gameObject;
    }

    #endregion

    #region Coroutine

    #endregion

    #region Callbacks

    private void SetLevelBackground()
    {
        if (Background != null)
        {
            string btImgName = "ChapterIcons/" + Copy.CopySpriter;
            // The load result is not used; the callback is empty.
            TextureLoader.BeginLoad(Background, btImgName, rst =>
            {
            });
        }
        // The collider is fixed at 90 by 90 with its center at z -12, whatever the icon's size.
        BoxCollider bc = gameObject.GetComponent<BoxCollider>();
        bc.center = new Vector3(0, 0, -12);
        bc.size = new Vector3(90, 90, 1);
    }

    /// <summary>
    /// 点击关卡模式
    /// </summary>
    /// <param name="go"></param>
    public void OnClickImageButton(GameObject go)
    {
        // This is set before the checks, so CurrentLevel changes even when the click is refused.
        LevelModel.CurrentLevel = Copy;
        int role_lv = RoleData.Own().Lv;
        switch (Copy.Diffcult)
        {
            case "1":
                // With CopyPtLevel 20, a level 15 player sees an alert with 20 in place of # and
                // the dialog stays closed. At level 20 or above the dialog opens.
                if (role_lv < LevelModel.CurrentLevel.CopyPtLevel)
                {
                    AlertManager.ShowMini(Strings._(Strings.CopyOpenLevel, true).Replace("#", LevelModel.CurrentLevel.CopyPtLevel.ToString()));
                    return;
                }
                break;
            case "2":
                if (role_lv < LevelModel.CurrentLevel.CopyKnLevel)
                {
                    AlertManager.ShowMini(Strings._(Strings.CopyOpenLevel, true).Replace("#", LevelModel.CurrentLevel.CopyKnLevel.ToString()));
                    return;
                }
                break;
            case "3":
                if (role_lv < LevelModel.CurrentLevel.CopyEmLevel)
                {
                    AlertManager.ShowMini(Strings._(Strings.CopyOpenLevel, true).Replace("#", LevelModel.CurrentLevel.CopyEmLevel.ToString()));
                    return;
                }
                break;
        }
        // Difficulties other than "1" to "3" skip the level check and open the dialog directly.
        CityInfoDialogCtrl.ShowCopy(this.gameObject);
    }

    #endregion

    #region Fire Events

    #endregion

    #region Public Methods

    /// <summary>
    /// Only assigns the level, which redraws it; the click checks are not run.
    /// </summary>
    public void AutoOnClickImageButton(LevelModel level)
    {
        Copy = level;
    }

    #endregion
}
