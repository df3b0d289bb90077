using System.Collections.Generic;

/// <summary>
/// A reel (one page of the chapter map), campaign (ReelChapterModel) or special instance
/// (CopyReelChapterModel): the page it is shown on and its picture. Each kind reads its own table
/// in GetAllReelChapter.
/// </summary>
public class ReelBaseModel
{
    static ReelBaseModel _instance;

    public int Id;
    public int PageId;
    public string BgImageName;

    public ReelBaseModel()
    {
    }

    public ReelBaseModel(int id, Dictionary<string, object> dic)
    {
        Id = id;
        PageId = int.Parse(dic["page_id"].ToString());
        BgImageName = dic["image_name"].ToString();
    }

    public static ReelBaseModel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ReelBaseModel();
        }
        return _instance;
    }

    /// <summary>
    /// Makes the empty model of the kind the chapter map shows.
    /// </summary>
    public BattleFactory Factory
    {
        get { return BattleFactory.GetInstance(); }
    }

    /// <summary>
    /// All reels of this kind, from its table.
    /// </summary>
    public virtual List<ReelBaseModel> GetAllReelChapter()
    {
        return new List<ReelBaseModel>();
    }
}
