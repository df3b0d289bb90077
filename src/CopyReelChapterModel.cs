/*
 * Builds reel chapter models from copy_reel_chapter.json, loaded lazily into a static dictionary
 * shared by all instances and cleared by Reset. Each key is parsed as the chapter id, and its
 * value dictionary goes to the ReelBaseModel constructor. GetAllReelChapter builds a new list on
 * every call.
 */
using System.Collections.Generic;

public class CopyReelChapterModel : ReelBaseModel
{
    private static Dictionary<string, object> CopyReelChapterJson;

    public CopyReelChapterModel()
    {
    }

    public CopyReelChapterModel(int id, Dictionary<string, object> dic) : base(id, dic) { }

    private static void Init()
    {
        if (CopyReelChapterJson == null)
        {
            LoadJson();
        }
    }     private static void LoadJson()
    {
        CopyReelChapterJson = DataService.GetData("copy_reel_chapter.json") as Dictionary<string, object>;
    }     public static void Reset()
    {
        CopyReelChapterJson = null;
    }

    public override List<ReelBaseModel> GetAllReelChapter()
    {
        Init();
        List<ReelBaseModel> chapters = new List<ReelBaseModel>();
        foreach (var key in CopyReelChapterJson.Keys)
        {
            Dictionary<string, object> dic = CopyReelChapterJson[key] as Dictionary<string, object>;
            // int.Parse throws FormatException for a non-numeric key.
            int id = int.Parse(key);
            CopyReelChapterModel chapter = new CopyReelChapterModel(id, dic);
            chapters.Add(chapter);
        }
        return chapters;
    }
}
