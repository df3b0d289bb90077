using System.Collections.Generic;

/// <summary>
/// Chapter model for the campaign chapters, read from battle_chapter.json. A chapter opens when
/// the last level of the chapter before it (pre_id; 0 = none) is passed in the mode shown
/// (normal or elite).
/// </summary>
public class BattleChapterModel : ChapterBaseModel
{
    public int PreId;

    private static Dictionary<string, object> battleJsonFile;
    private static List<ChapterBaseModel> chapters;

    public BattleChapterModel()
    {
    }

    public BattleChapterModel(int id, Dictionary<string, object> dic)
        : base(id, dic)
    {
        PreId = int.Parse(dic["pre_id"].ToString());
    }

    private static void Init()
    {
        // The table and the chapters are built once and shared, so a lock set on them is seen by
        // every screen; Reset clears them so the next call reloads.
        if (battleJsonFile == null)
        {
            battleJsonFile = DataService.GetData("battle_chapter.json") as Dictionary<string, object>;
            chapters = new List<ChapterBaseModel>();
            foreach (var key in battleJsonFile.Keys)
            {
                chapters.Add(new BattleChapterModel(int.Parse(key), battleJsonFile[key] as Dictionary<string, object>));
            }
        }
    }

    public static void Reset()
    {
        battleJsonFile = null;
        chapters = null;
    }

    public override List<ChapterBaseModel> GetChapteresModel()
    {
        Init();
        return chapters;
    }

    /// <summary>
    /// 第一章
    /// </summary>
    public static int MinChapterIdByAll
    {
        get
        {
            Init();
            int min = int.MaxValue;
            foreach (var chapter in chapters)
            {
                if (chapter.Id < min) min = chapter.Id;
            }
            return min;
        }
    }

    /// <summary>
    /// 最后一章
    /// </summary>
    public static int GetMaxChapterId()
    {
        Init();
        int max = 0;
        foreach (var chapter in chapters)
        {
            if (chapter.Id > max) max = chapter.Id;
        }
        return max;
    }

    /// <summary>
    /// 普通模式的章节锁定
    /// </summary>
    public static void SetLockedPt()
    {
        SetLocked(LevelStateModel.AllLevelesStateOfBattlePt);
    }

    /// <summary>
    /// 精英模式的章节锁定
    /// </summary>
    public static void SetLockedJy()
    {
        SetLocked(LevelStateModel.AllLevelStateOfBattleJy);
    }

    private static void SetLocked(List<LevelStateModel> states)
    {
        Init();
        foreach (BattleChapterModel chapter in chapters)
        {
            chapter.IsLocked = chapter.PreId != 0 && !IsLevelPassed(states, LevelModel.GetMaxLevelIdByChapterId(chapter.PreId));
        }
    }

    private static bool IsLevelPassed(List<LevelStateModel> states, int levelId)
    {
        if (states == null)
        {
            return false;
        }
        foreach (LevelStateModel state in states)
        {
            if (state.Id == levelId && state.IsPass)
            {
                return true;
            }
        }
        return false;
    }
}
