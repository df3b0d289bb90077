/*
 * Builds the endless-mode level list from endless_level.json. The table is cached in a static
 * field on the first GetEndLessLevelModel call, and each entry becomes a level whose
 * LiangcaoBattle value and city hp, attack and attack speed come from that entry. Reset clears the
 * cache so the next call reloads the file.
 */
using System.Collections.Generic;

public class EndLessLevelModel : LevelModel
{
    static Dictionary<string, object> dataOfEndLessLevelModelJson;

    /// <summary>
    /// The implicit base constructor allocates cityInfo before it is filled. Only four keys are
    /// read, and a missing one throws KeyNotFoundException.
    /// </summary>
    public EndLessLevelModel(int id, Dictionary<string, object> dic)
    {
        Id = 0;
        LiangcaoBattle = int.Parse(dic["liangcao_battle"].ToString());
        cityInfo.city_hp = int.Parse(dic["city_hp"].ToString());
        cityInfo.city_attack = int.Parse(dic["city_attack"].ToString());
        cityInfo.atk_speed = float.Parse(dic["atk_speed"].ToString());
    }

    /// <summary>
    /// 进行初始化
    /// </summary>
    static void Init()
    {
        if (dataOfEndLessLevelModelJson == null)
        {
            dataOfEndLessLevelModelJson = DataService.GetData("endless_level.json") as Dictionary<string, object>;
        }
    }

    /// <summary>
    /// 重置，下次使用时重新加载数据
    /// </summary>
    public static void Reset()
    {
        dataOfEndLessLevelModelJson = null;

    }
    /// <summary>
    /// 获取无尽关卡列表
    /// </summary>
    /// <returns></returns>
    public static List<LevelModel> GetEndLessLevelModel()
    {
        Init();
        List<LevelModel> _lstLevels = new List<LevelModel>();
        foreach (string key in dataOfEndLessLevelModelJson.Keys)
        {
            // Every top-level key must parse as an int, or int.Parse throws.
            int _levelId = int.Parse(key);
            Dictionary<string, object> dic = dataOfEndLessLevelModelJson[key] as Dictionary<string, object>;
            EndLessLevelModel _endLessLevelModel = new EndLessLevelModel(_levelId, dic);
            _lstLevels.Add(_endLessLevelModel);
        }
        return _lstLevels;
    }
}
