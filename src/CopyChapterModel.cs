/*
 * Builds copy-chapter models from the copy_chapter.json dictionary. Each key is parsed as a
 * chapter id, and its value dictionary goes to the base constructor. The dictionary is loaded
 * lazily once and shared by all instances until Reset clears it. Every model built from data
 * starts locked, and CopyChapterModelController later unlocks the ids it finds in its shown list.
 */
using System.Collections.Generic;

public class CopyChapterModel : ChapterBaseModel
{
    #region Public Props

    #endregion

    #region Private static Data

    /// <summary>
    /// Lazily filled cache shared by every instance; null means it has not been loaded yet or was
    /// cleared by Reset.
    /// </summary>
    private static Dictionary<string, object> copyJsonFile;

    #endregion

    #region Init

    public CopyChapterModel()
    {
    }

    public CopyChapterModel(int id, Dictionary<string, object> dic)
        : base(id, dic)
    {
        RefreshUnLock();
    }

    #endregion

    #region LoadJson

    private static void Init()
    {
        if (copyJsonFile == null)
        {
            const string jsonName = "copy_chapter.json";
            copyJsonFile = DataService.GetData(jsonName) as Dictionary<string, object>;
        }
    }     public static void Reset()
    {
        copyJsonFile = null;
    }

    #endregion

    #region Impletement Abstract

    public override List<ChapterBaseModel> GetChapteresModel()
    {
        Init();
        var chapters = new List<ChapterBaseModel>();
        foreach (var key in copyJsonFile.Keys)
        {
            // int.Parse throws on a non-numeric key; a key "105" yields chapter id 105.
            int chaperId = int.Parse(key);
            var chapterModel = new CopyChapterModel(chaperId,
                copyJsonFile[key] as Dictionary<string, object>);
            chapters.Add(chapterModel);
        }
        return chapters;
    }
    #endregion

    private void RefreshUnLock()
    {
        // Every data-built chapter starts locked; only the controller's Refresh clears this flag.
        IsLocked = true;
    }

}
