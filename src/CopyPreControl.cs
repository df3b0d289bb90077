/*
 * Drives the preview that CopyController opens for special chapters, passed in through the static
 * copy field. The name of the name label's GameObject ("1", "2" or "3") sets the difficulty. The
 * difficulty picks the localized title, the required player level and which level group a unit
 * button opens. Clicking the copy checks the player level, plays the button spread animation and
 * splits the chapter's levels into groups of three by position. A unit button fills a new
 * CopyModel object from ChapterController's counters and runs its click handler, which opens the
 * info dialog or shows an alert. OnClickCopy must run before any unit button, since it creates the
 * groups.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CopyPreControl : MonoBehaviour
{
    #region Public Fields

    public GameObject Background;
    public GameObject[] btns;
    public GameObject bg;
    public GameObject infoGO;
    public UILabel name;
    /// <summary>
    /// Set by CopyController right after the preview is instantiated and read again on every click.
    /// </summary>
    public static CopyChapterModel copy;
    #endregion

    #region Private Fields

    /// <summary>
    /// Saved positions of btns, indexed the same way as btns, used by both the animation and
    /// OnClickClose.
    /// </summary>
    private List<Vector3> _oldBtnsPos;
    //普通精锐噩梦列队
    private List<LevelModel> needAdd_pt;
    private List<LevelModel> needAdd_kn;
    private List<LevelModel> needAdd_em;
    #endregion

    #region Public Props

    #endregion

    #region Init

    void Awake()
    {
        _oldBtnsPos = new List<Vector3>();
        // Positions are captured in Awake, before any tween has moved the buttons.
        for (int i = 0; i < btns.Length; i++)
        {
            Transform child = btns[i].transform;
            _oldBtnsPos.Add(child.localPosition);
        }

        infoGO.SetActive(false);

    }
    #endregion

    #region Overrides

    void Start()
    {
        switch (name.gameObject.name)
        { 
            case "1":
                name.text = Strings._(Strings.CopyDiffcult[0], true);
                break;
            case "2":
                name.text = Strings._(Strings.CopyDiffcult[1], true);
                break;
            case "3":
                name.text = Strings._(Strings.CopyDiffcult[2], true);
                break;
        }
        //加载中央图片
        string btImgName = "ChapterIcons/" + "battle_chapter15" + ".png";
        TextureLoader.BeginLoad(Background, btImgName, rst =>
        {
        });

    }

    void Update()
    {
        
    }
    #endregion

    #region Coroutine

    #endregion

    #region Fire Events

    #endregion

    #region Public Methods

    #endregion

    #region Callbacks

    void OnClickCopy()
    {
        // Refreshes ChapterController's static level requirements for this chapter before the
        // comparison.
        ChapterController.GetCopyNum(copy.Id,null);
        int role_lv = RoleData.Own().Lv;
        switch (name.gameObject.name)
        {
            case "1":
                if (role_lv < ChapterController.copy_pt_level)
                {
                    AlertManager.ShowMini(Strings._(Strings.CopyOpenLevel, true).Replace("#", ChapterController.copy_pt_level.ToString()));
                    return;
                }
                break;
            case "2":
                if (role_lv < ChapterController.copy_kn_level)
                {
                    AlertManager.ShowMini(Strings._(Strings.CopyOpenLevel, true).Replace("#", ChapterController.copy_kn_level.ToString()));
                    return;
                }
                break;
            case "3":
                if (role_lv < ChapterController.copy_em_level)
                {
                    AlertManager.ShowMini(Strings._(Strings.CopyOpenLevel, true).Replace("#", ChapterController.copy_em_level.ToString()));
                    return;
                }
                break;
        }
        //播放按钮移动动画
        btnsAnim();
        List<LevelModel> levels = LevelModel.GetLevelesByChapterId(copy.Id);
        needAdd_pt = new List<LevelModel>();
        needAdd_kn = new List<LevelModel>();
        needAdd_em = new List<LevelModel>();
        int num = levels.Count;
        for (int i = 0; i < num; i++)
        {
            LevelModel levelModel = levels[i];
            // Levels 0-2 go to needAdd_pt, 3-5 to needAdd_kn and 6 onward to needAdd_em. Nine
            // levels give three groups of three, while five levels give needAdd_kn two and
            // needAdd_em none.
            if (i < 3)
            {
                needAdd_pt.Add(levelModel);
            }
            else if (i < 6)
            {
                needAdd_kn.Add(levelModel);
            }
            else
            {
                needAdd_em.Add(levelModel);
            }
        }
    }
    /// <summary>
    /// 点击按钮关闭情报区的动画暂时左边为0的关系
    /// </summary>
    void OnClickClose()
    {
        // Hides the info area and snaps the buttons back to their saved positions without
        // animating.
        infoGO.SetActive(false);
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].transform.localPosition = _oldBtnsPos[i];
        }


    }

    /// <summary>
    /// 打开兵种位置解锁后的状态
    /// </summary>
    void btnsAnim()
    {
        infoGO.SetActive(true);
        // Each button jumps to the local origin and bounces out once, over 0.6 seconds, to its
        // saved position.
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].transform.localPosition = Vector3.zero;
            TweenPosition tp = TweenPosition.Begin(btns[i], 0.6f, _oldBtnsPos[i]);
            tp.method = UITweener.Method.BounceIn;
            tp.style = UITweener.Style.Once;
        }
    }

    /// <summary>
    /// The unit buttons use group indices 2, 1 and 0. The chosen group must hold more items than
    /// that index, or the list access throws ArgumentOutOfRangeException.
    /// </summary>
    void OnClickBuBing()
    {
        ShowInfo(GetLevelModel(2));
    }

    void OnClickQiBing()
    {
        ShowInfo(GetLevelModel(1));
    }

    void OnClickGongBing()
    {
        ShowInfo(GetLevelModel(0));
    }

    /// <summary>
    /// For a label name other than "1" to "3", the new empty LevelModel is returned.
    /// </summary>
    LevelModel GetLevelModel(int bingz)
    {
        LevelModel levelModel = new LevelModel();
        switch (name.gameObject.name)
        {
            case "1":
                levelModel = needAdd_pt[bingz];
                break;
            case "2":
                levelModel = needAdd_kn[bingz];
                break;
            case "3":
                levelModel = needAdd_em[bingz];
                break;
        }
        return levelModel;
    }
    /// <summary>
    /// 创建关卡对象
    /// </summary>
    /// <param name="level"></param>
    void ShowInfo(LevelModel level)
    {
        // The object stays inactive and is used so CopyModelController's Refresh and click logic
        // can run for this level.
        GameObject model = (GameObject)Instantiate(Resources.Load("ScenePrefabs/map/CopyModel")) as GameObject;
        model.SetActive(false);
        CopyModelController controller = model.GetComponent<CopyModelController>();
        level.CopySpriter = copy.BtImageName + ".png";
        // The same counter copy as CopyController.LoadLeveles, done before Copy is assigned
        // because the setter redraws.
        ChapterController.GetCopyNum(copy.Id, null);
        level.CopyBattleNum = ChapterController.copy_battled_num;
        level.CopyBattleMaxNum = ChapterController.copy_max_num;
        level.CopyRefreshNum = ChapterController.copy_refresh_count;
        level.CopyRefreshTotal = ChapterController.copy_refresh_total;
        level.CopyPtLevel = ChapterController.copy_pt_level;
        level.CopyKnLevel = ChapterController.copy_kn_level;
        level.CopyEmLevel = ChapterController.copy_em_level;
        controller.Copy = level;
        // The handler does not read its argument, so null is passed. The level check uses the
        // level's own Diffcult.
        controller.OnClickImageButton(null);
    }
    #endregion

}
