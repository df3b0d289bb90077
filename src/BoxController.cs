/*
 * Shows the progress and claim state of one of three chapter star reward boxes on the level
 * screen. InitStar counts the stars earned over every level in LevelModel.LstLevelModel, writes a
 * clamped "earned/needed" label, then runs the same path as a button click: the box's Bg is stored
 * in a static slot for its type, and OneStar, TwoStar or ThreeStar decides what happens. While
 * isFirstSet is true that path only sets the box sprite (locked, opened or claimable). On later
 * clicks it opens ThreeStarDialogCtrl or shows the "already got" message. Claim records come from
 * request 4/431 and are kept in ChapterStateModel's three static lists, one per box.
 */
using System.Collections.Generic;
using UnityEngine;
public class BoxController : MonoBehaviour
{
    public GameObject btnGain;
    public GameObject Bg;
    /// <summary>
    /// One slot per box type, shared by every instance and filled by OnClickBtnGain; isGet and
    /// RefreshBoxState read these, so a box must have been initialised or clicked before its slot
    /// is used.
    /// </summary>
    private static GameObject _bg1, _bg2, _bg3;
    public UILabel box_value;
    public BoxType boxType;
    public enum BoxType
    {
        box1 = 1,
        box2 = 2,
        box3 = 3,
    }
    /// <summary>
    /// Set only by the box3 branch of StarNum: the clamped star count and the full three-star
    /// target.
    /// </summary>
    public static int ThreeStarNum;
    public static int ThreeStarTotalNum;
    /// <summary>
    /// Refilled by StarNum; GetStarNum compares starNum against the three thresholds, so StarNum
    /// must run first.
    /// </summary>
    int starNumTotal, starNum, oneStarboxNum, twoStarboxNum, threeStarboxNum;
    /// <summary>
    /// Becomes true when any box is set to the claimable state (3); the static GetRecord resets it.
    /// </summary>
    public static bool isTS = false;
    public static ChapterBaseModel showBoxChapterModel = null;
    /// <summary>
    /// True while the next check should only paint the box state; the first state change sets it
    /// false, so later checks open dialogs instead.
    /// </summary>
    public bool isFirstSet = true;
    public bool isThisBoxGiftCanBeGot;
    void Start()
    {
        UIEventListener.Get(btnGain).onClick = OnClickBtnGain;
    }

    void Update()
    {

    }
    void StarNum()
    {
        starNumTotal = 0;
        starNum = 0;
        List<LevelModel> lstlevelModel = LevelModel.LstLevelModel;

        foreach (var item in lstlevelModel)
        {
            // Every level counts for three possible stars; a level with no LevelState adds none
            // earned.
            starNumTotal += 3;
            starNum += item.LevelState == null ? 0 : item.LevelState.Stars;
        }
        // The total is a multiple of three, so these divisions are exact. For example, 10 levels
        // give 30 stars, so the thresholds are 10, 20 and 30.
        oneStarboxNum = starNumTotal / 3;
        twoStarboxNum = starNumTotal * 2 / 3;
        threeStarboxNum = starNumTotal * 3 / 3;
        int tempNum = 0;
        switch (boxType)
        {
            case BoxType.box1:
                // The label is clamped to the threshold: with 25 stars earned of 30, box1 shows
                // 10/10, box2 20/20 and box3 25/30.
                tempNum = starNum > oneStarboxNum ? oneStarboxNum : starNum;
                box_value.text = tempNum + "/" + oneStarboxNum;
                break;
            case BoxType.box2:
                tempNum = starNum > twoStarboxNum ? twoStarboxNum : starNum;
                box_value.text = tempNum + "/" + twoStarboxNum;
                break;
            case BoxType.box3:
                tempNum = starNum > threeStarboxNum ? threeStarboxNum : starNum;
                box_value.text = tempNum + "/" + threeStarboxNum;
                ThreeStarNum = tempNum;
                ThreeStarTotalNum = threeStarboxNum;
                break;
            default:
                break;
        }
    }
    bool isAllLevelesHaveFullStar()
    {
        return GetStarNum(3);
    }
    bool isAllLevelesHaveGtTwoStar()
    {
        return GetStarNum(2);
    }
    bool isAllLevelesHaveGtOneStar()
    {
        return GetStarNum(1);
    }
    /// <summary>
    /// Returns true once starNum reaches the threshold for 1, 2 or 3; any other value returns
    /// false.
    /// </summary>
    bool GetStarNum(int star)
    {
        bool result = false;
        switch (star)
        {
            case 1:
                if (starNum >= oneStarboxNum)
                {
                    result = true;
                }
                break;
            case 2:
                if (starNum >= twoStarboxNum)
                {
                    result = true;
                }
                break;
            case 3:
                if (starNum >= threeStarboxNum)
                {
                    result = true;
                }
                break;
        }
        return result;
    }
    /// <summary>
    /// 设置宝箱状态
    /// </summary>
    /// 1代表未开启，2代表已开启，3代表可开启
    public static void setBoxState(int type, GameObject bg, int boxNum)
    {
        string spriteName = string.Empty;
        // The sprite name becomes the state prefix plus the box number, for example "box_close_2".
        // The BoxAnimCtrl found under bg's parent plays only in the claimable state.
        switch (type)
        {
            case 1:
                spriteName = "box_close";
                bg.transform.parent.GetComponentInChildren<BoxAnimCtrl>().SetAnim = false;
                break;
            case 2:
                spriteName = "box_open";
                bg.transform.parent.GetComponentInChildren<BoxAnimCtrl>().SetAnim = false;
                break;
            case 3:
                spriteName = "box_close";
                bg.transform.parent.GetComponentInChildren<BoxAnimCtrl>().SetAnim = true;
                isTS = true;
                break;
            default:
                break;
        }
        UISprite temp = bg.GetComponent<UISprite>();
        temp.spriteName = spriteName + "_" + boxNum;
        // The locked state tints the sprite black; other states use white.
        if (type == 1)
        {
            temp.color = new Color(0, 0, 0, 255);
        }
        else
        {
            temp.color = new Color(255, 255, 255);
        }
        temp.MakePixelPerfect();
    }
    /// <summary>
    /// The click argument is ignored; the box type alone picks which static slot gets this Bg and
    /// which check runs.
    /// </summary>
    private void OnClickBtnGain(GameObject goEnevt)
    {
        switch (boxType)
        {
            case BoxType.box1:
                _bg1 = Bg;
                OneStar();
                break;
            case BoxType.box2:
                _bg2 = Bg;
                TwoStar();
                break;
            case BoxType.box3:
                _bg3 = Bg;
                ThreeStar();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Resetting isFirstSet before the shared click path makes this call only paint the box. Clicks
    /// made after it act as real presses.
    /// </summary>
    public void InitStar(BoxType type)
    {
        isFirstSet = true;
        boxType = type;
        StarNum();
        OnClickBtnGain(gameObject);
    }
    /// <summary>
    /// Below the one-star threshold, the first call shows the locked box and later calls open the
    /// dialog. At or above it, the claim record decides.
    /// </summary>
    public void OneStar()
    {
        if (!isAllLevelesHaveGtOneStar())
        {
            if (isFirstSet)
            {
                isFirstSet = false;
                setBoxState(1, _bg1, 1);
                return;
            }
            else
            {
                GetRewardYuL(1);
            }
        }
        else
        {
            isThisBoxGiftCanBeGot = GetRecord(1);
        }
    }

    /// <summary>
    /// On the first set, the answer comes from the cached static lists. After that, the records are
    /// fetched again through request 4/431, and the method returns false at once without waiting
    /// for the reply.
    /// </summary>
    private bool GetRecord(int star)
    {
        bool isGiftCanBeGot = false;
        if (isFirstSet)
        {
            switch (star)
            {
                case 1:
                    isGiftCanBeGot = isGet(ChapterStateModel.OneStarChapterModel, 1);
                    break;
                case 2:
                    isGiftCanBeGot = isGet(ChapterStateModel.TweStarChapterModel, 2);
                    break;
                case 3:
                    isGiftCanBeGot = isGet(ChapterStateModel.ThreeStarChapterModel, 3);
                    break;
            }
        }
        else
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            DataHelper.GetInstance().SendDataAsync(4, 431, param, false, (ushort m, ushort s, Dictionary<string, object> rst) =>
            {
                // The cached lists are replaced before isGet reads them, so the dialog or message
                // reflects the reply.
                GetChapterBonusRecordSuccess(m, s, rst);
                switch (star)
                {
                    case 1:
                        isGiftCanBeGot = isGet(ChapterStateModel.OneStarChapterModel, 1);
                        break;
                    case 2:
                        isGiftCanBeGot = isGet(ChapterStateModel.TweStarChapterModel, 2);
                        break;
                    case 3:
                        isGiftCanBeGot = isGet(ChapterStateModel.ThreeStarChapterModel, 3);
                        break;
                }
            }, null);
            return false;
        }
        return isGiftCanBeGot;
    }
    /// <summary>
    /// Opens the dialog for the current chapter with the last argument true, the path used when the
    /// box's star threshold is not yet reached.
    /// </summary>
    public void GetRewardYuL(int star)
    {
        var temp = ThreeStarDialogCtrl.Show(showBoxChapterModel, boxType,true);
    }

    /// <summary>
    /// Fetches the claim records for all boxes and raises LevelController.isInitBox when they
    /// arrive, which allows box setup to proceed.
    /// </summary>
    public static void GetRecord()
    {
        isTS = false;
        Dictionary<string, object> param = new Dictionary<string, object>();
        DataHelper.GetInstance().SendDataAsync(4, 431, param, false, (ushort m, ushort s, Dictionary<string, object> rst) =>
        {
            GetChapterBonusRecordSuccess(m, s, rst);
            LevelController.isInitBox = true;
        }, null);
    }
    /// <summary>
    /// Lists that already exist are emptied in place before new ones replace them, so any other
    /// reference to an old list also sees it empty.
    /// </summary>
    public static void GetChapterBonusRecordSuccess(ushort m, ushort s, Dictionary<string, object> dicRst)
    {
        if (ChapterStateModel.OneStarChapterModel != null)
        {
            ChapterStateModel.OneStarChapterModel.Clear();
        }
        if (ChapterStateModel.TweStarChapterModel != null)
        {
            ChapterStateModel.TweStarChapterModel.Clear();
        }
        if (ChapterStateModel.ThreeStarChapterModel != null)
        {
            ChapterStateModel.ThreeStarChapterModel.Clear();
        }
        // With a null reply, the lists are left empty rather than null, so isGet then finds no
        // match and treats the box as claimable.
        if (dicRst == null) return;
        List<ChapterStateModel> lstChapterStateModel1 = new List<ChapterStateModel>();
        List<ChapterStateModel> lstChapterStateModel2 = new List<ChapterStateModel>();
        List<ChapterStateModel> lstChapterStateModel3 = new List<ChapterStateModel>();
        // Each value must be a nested dictionary for ChapterStateModel. Star 1 and 2 records go to
        // their own lists, and every other star value goes to the three-star list.
        foreach (var key in dicRst.Keys)
        {
            var dic = dicRst[key] as Dictionary<string, object>;
            ChapterStateModel chapterState = new ChapterStateModel(dic);
            if (chapterState.Star == 1)
            {
                lstChapterStateModel1.Add(chapterState);
            }
            else if (chapterState.Star == 2)
            {
                lstChapterStateModel2.Add(chapterState);
            }
            else
            {
                lstChapterStateModel3.Add(chapterState);
            }
        }
        ChapterStateModel.OneStarChapterModel = lstChapterStateModel1;
        ChapterStateModel.TweStarChapterModel = lstChapterStateModel2;
        ChapterStateModel.ThreeStarChapterModel = lstChapterStateModel3;
    }
    /// <summary>
    /// Same flow as OneStar, with the two-star threshold and the _bg2 slot.
    /// </summary>
    public void TwoStar()
    {
        if (!isAllLevelesHaveGtTwoStar())
        {
            if (isFirstSet)
            {
                isFirstSet = false;
                setBoxState(1, _bg2, 2);
                return;
            }
            else
            {
                GetRewardYuL(2);
            }
        }
        else
        {
            isThisBoxGiftCanBeGot = GetRecord(2);
        }
    }
    /// <summary>
    /// Same flow as OneStar, with the full-star threshold and the _bg3 slot.
    /// </summary>
    public void ThreeStar()
    {
        if (!isAllLevelesHaveFullStar())
        {
            if (isFirstSet)
            {
                isFirstSet = false;
                setBoxState(1, _bg3, 3);
                return;
            }
            else
            {
                GetRewardYuL(3);
            }
        }
        else
        {
            isThisBoxGiftCanBeGot = GetRecord(3);
        }
    }
    /// <summary>
    /// Decides whether the box for this star level has already been claimed in the current chapter
    /// at the current difficulty. It either paints the box (first set) or reacts to a click, and
    /// returns true only when the first set marks the box claimable.
    /// </summary>
    bool isGet(List<ChapterStateModel> lstChapterState, int star)
    {
        bool isOpened = false;
        string hasGet = string.Empty;
        GameObject go = null;
        switch (star)
        {
            case 1:
                hasGet = Strings._(Strings.BoxHasGet);
                go = _bg1;
                break;
            case 2:
                hasGet = Strings._(Strings.BoxHasGet);
                go = _bg2;
                break;
            case 3:

                hasGet = Strings._(Strings.BoxHasGet);
                go = _bg3;
                break;
            default:
                break;
        }
        // With no record list at all, the box counts as unclaimed: it is painted claimable or the
        // dialog opens.
        if (lstChapterState == null)
        {
            if (isFirstSet)
            {
                isFirstSet = false;
                setBoxState(3, go, star);
                isOpened = true;
                return isOpened;
            }
            else
            {
                ThreeStarDialogCtrl temp = ThreeStarDialogCtrl.Show(showBoxChapterModel, boxType,false);
                switch (star)
                {
                    case 1:
                        temp.SetDialogTitle(1);
                        break;
                    case 2:
                        temp.SetDialogTitle(2);
                        break;
                    case 3:
                        temp.SetDialogTitle(3);
                        break;
                }
            }
            return isOpened;
        }
        if (lstChapterState != null)
        {
            foreach (var temp in lstChapterState)
            {
                // A record counts as claimed only when both its chapter id and difficulty match
                // showBoxChapterModel and LevelModel.EnvirType. A matching record paints the box
                // as opened or shows the "already got" message.
                if (showBoxChapterModel.Id == temp.ChapterId
                    && temp.Difficulty == LevelModel.EnvirType)
                {
                    if (isFirstSet)
                    {
                        isFirstSet = false;
                        setBoxState(2, go, star);
                        return isOpened;
                    }
                    else
                    {
                        AlertManager.ShowMini(hasGet);
                        return isOpened;
                    }

                }
            }
        }

        // No matching record was found, so the reward is still available.
        if (isFirstSet)
        {
            isFirstSet = false;
            setBoxState(3, go, star);
            isOpened = true;
            return isOpened;
        }
        else
        {
            ThreeStarDialogCtrl temp = ThreeStarDialogCtrl.Show(showBoxChapterModel, boxType, false);
            switch (star)
            {
                case 1:
                    // Sets the BoxPosAnimCtrl under the box's parent to move, when one exists,
                    // before setting the dialog title for this star level.
                    if (_bg1.transform.parent.GetComponentInChildren<BoxPosAnimCtrl>() != null)
                    {
                        _bg1.transform.parent.GetComponentInChildren<BoxPosAnimCtrl>().IsMove = true;
                    }
                    temp.SetDialogTitle(1);
                    break;
                case 2:
                    if (_bg2.transform.parent.GetComponentInChildren<BoxPosAnimCtrl>() != null)
                    {
                        _bg2.transform.parent.GetComponentInChildren<BoxPosAnimCtrl>().IsMove = true;
                    }
                    temp.SetDialogTitle(2);
                    break;
                case 3:
                    if (_bg3.transform.parent.GetComponentInChildren<BoxPosAnimCtrl>() != null)
                    {
                        _bg3.transform.parent.GetComponentInChildren<BoxPosAnimCtrl>().IsMove = true;
                    }
                    temp.SetDialogTitle(3);
                    break;
            }
        }
        return isOpened;
    }

    /// <summary>
    /// Lets other code repaint a box from outside with a state number of 1, 2 or 3, using the slot
    /// stored for that type.
    /// </summary>
    public static void RefreshBoxState(BoxType type, int num)
    {
        switch (type)
        {
            case BoxType.box1:
                setBoxState(num, _bg1, 1);
                break;
            case BoxType.box2:
                setBoxState(num, _bg2, 2);
                break;
            case BoxType.box3:
                setBoxState(num, _bg3, 3);
                break;
        }
    }
}
