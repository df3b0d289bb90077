using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A chapter on the chapter map, campaign (BattleChapterModel) or special instance
/// (CopyChapterModel): its name, its button's image and place on the map, the reel (map page) it
/// is on and the background of its level map. Each kind reads its own table in GetChapteresModel.
/// </summary>
public class ChapterBaseModel
{
    static ChapterBaseModel _instance;

    public int Id;
    public string Name;
    public string BtImageName;
    public string BgImageName;
    public bool BgMirror;
    public int ReelId;
    public Vector3 MapPos;
    public bool IsLocked;

    public ChapterBaseModel()
    {
    }

    public ChapterBaseModel(int id, Dictionary<string, object> dic)
    {
        Id = id;
        Name = dic["name"].ToString();
        BtImageName = dic["bt_image_name"].ToString();
        BgImageName = dic["bg_image_name"].ToString();
        BgMirror = int.Parse(dic["bg_mirror"].ToString()) == 1;
        ReelId = int.Parse(dic["reel_id"].ToString());
        MapPos = new Vector3(float.Parse(dic["pos_x"].ToString()), float.Parse(dic["pos_y"].ToString()), 0);
    }

    public static ChapterBaseModel GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ChapterBaseModel();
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
    /// All chapters of this kind, from its table.
    /// </summary>
    public virtual List<ChapterBaseModel> GetChapteresModel()
    {
        return new List<ChapterBaseModel>();
    }
}
