/*
 * Stores one chapter's id, difficulty and star count parsed from a dictionary, plus static lists
 * that group chapter states by star count; other code fills those lists, and all callers share
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterStateModel
{
    private int _chapter_id;
    private int _difficulty;
    private int _star;

    private static List<ChapterStateModel> _allChapterStateModel = null;
    private static List<ChapterStateModel> _oneStarChapterModel = null;
    private static List<ChapterStateModel> _tweStarChapterModel = null;
    private static List<ChapterStateModel> _threeStarChapterModel = null;

    public static List<ChapterStateModel> OneStarChapterModel
    {
        get { return _oneStarChapterModel; }
        set { _oneStarChapterModel = value; }
    }

    public static List<ChapterStateModel> TweStarChapterModel
    {
        get { return _tweStarChapterModel; }
        set { _tweStarChapterModel = value; }
    }

    public static List<ChapterStateModel> ThreeStarChapterModel
    {
        get { return _threeStarChapterModel; }
        set { _threeStarChapterModel = value; }
    }

    public int Star
    {
        get { return _star; }
    }
    public int ChapterId
    {
        get { return _chapter_id; }
    }

    public int Difficulty
    {
        get { return _difficulty; }
    }

    public ChapterStateModel(Dictionary<string, object> dic)
    {
        // Each value goes through ToString and int.Parse, so a missing key throws
        // KeyNotFoundException and non-integer text throws FormatException.
        _chapter_id = int.Parse(dic["chapter_id"].ToString());
        _difficulty = int.Parse(dic["difficulty"].ToString());
        _star = int.Parse(dic["star"].ToString());
    }
}
