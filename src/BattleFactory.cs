/*
 * Lazily created shared factory; each Make method returns a new chapter model on every call, so
 * callers never share model instances through it.
 */
using UnityEngine;

public class BattleFactory
{
    static BattleFactory _instance;
    public BattleFactory()
    {
    }

    public static BattleFactory GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BattleFactory();
        }

        return _instance;
    }

    public BattleChapterModel MakeBattle()

    {
        return new BattleChapterModel();
    }

    public CopyChapterModel MakeCopy()
    {
        return new CopyChapterModel();

    }

    public CopyReelChapterModel MakeCopyChapter()
    {
        return new CopyReelChapterModel();
    }

    /// <summary>
    /// Despite its name, this returns a ReelChapterModel, not a BattleChapterModel.
    /// </summary>
    public ReelChapterModel MakeBattleChapter()
    {
        return new ReelChapterModel();
    }
}
