using System.Collections.Generic;
using BattleLogic;

/// <summary>
/// 战斗剧情对话的一句 | who speaks (own side in red, enemy in blue), with which face and voice, and
/// when in the battle the line is shown.
/// </summary>
public class StoryBattleData
{
    public enum BattleTime
    {
        Before,       // 开战前
        After,        // 战斗结束后
        InitRole,     // 创建角色的序幕
        BattleEvent,  // 战斗中由事件触发
    }

    public BattleTime battleTime;
    public CardFaction faction;
    public string faceImg;
    public string name;
    public string desc;
    public string audioName;

    public static StoryBattleData CreateStoryDataForSelf(string desc, int faceId, string name, BattleTime time, string audioName)
    {
        return Create(CardFaction.Red, desc, "king_hs_" + faceId, name, time, audioName);
    }

    public static StoryBattleData CreateStoryDataForEnemy(string desc, string faceImg, string name, BattleTime time, string audioName)
    {
        return Create(CardFaction.Blue, desc, faceImg, name, time, audioName);
    }

    static StoryBattleData Create(CardFaction faction, string desc, string faceImg, string name, BattleTime time, string audioName)
    {
        StoryBattleData data = new StoryBattleData();
        data.faction = faction;
        data.desc = desc;
        data.faceImg = faceImg;
        data.name = name;
        data.battleTime = time;
        data.audioName = audioName;
        return data;
    }
}

/// <summary>
/// 对话时机 | a line spoken during the battle may come at any time: the speaker's name is shown
/// with the text instead of his face.
/// </summary>
public static class StoryBattleTalkTime
{
    public const StoryBattleData.BattleTime ANY_TIME = StoryBattleData.BattleTime.BattleEvent;
}

/// <summary>
/// 剧情系统 | reads the level's battle stories from the battle-start reply and picks those of one
/// moment of the battle.
/// </summary>
public class StorySystem
{
    static StorySystem _instance;

    public static StorySystem getInstance()
    {
        if (_instance == null)
        {
            _instance = new StorySystem();
        }
        return _instance;
    }

    /// <summary>
    /// The reply's optional "stories" list holds one entry per line: "time" (BattleTime),
    /// "monster_id" (0 = the player himself, else a monster of the level), "desc" and "audio".
    /// Lines of a monster the level does not have are skipped.
    /// </summary>
    public List<StoryBattleData> GetStoriesWhenStartBattle(Dictionary<string, object> dictRst)
    {
        List<StoryBattleData> stories = new List<StoryBattleData>();
        if (dictRst == null || !dictRst.ContainsKey("stories"))
        {
            return stories;
        }
        List<object> lines = dictRst["stories"] as List<object>;
        if (lines == null)
        {
            return stories;
        }
        foreach (object o in lines)
        {
            Dictionary<string, object> line = o as Dictionary<string, object>;
            StoryBattleData.BattleTime time = (StoryBattleData.BattleTime)int.Parse(line["time"].ToString());
            int monsterId = int.Parse(line["monster_id"].ToString());
            string desc = line["desc"].ToString();
            string audio = line.ContainsKey("audio") ? line["audio"].ToString() : string.Empty;
            if (monsterId == 0)
            {
                stories.Add(StoryBattleData.CreateStoryDataForSelf(desc, RoleData.Own().FaceId, RoleData.Own().NickName, time, audio));
                continue;
            }
            LevelModel level = LevelModel.CurrentLevel;
            List<CardModel> monsters = level != null && level.BattleEnv != null ? level.BattleEnv.allEnvironmentCard ?? level.BattleEnv.lstEnvironmentCard : null;
            if (monsters == null)
            {
                continue;
            }
            foreach (CardModel monster in monsters)
            {
                if (monster != null && monster.monsterId == monsterId)
                {
                    stories.Add(StoryBattleData.CreateStoryDataForEnemy(desc, monster.face_image, monster.name, time, audio));
                    break;
                }
            }
        }
        return stories;
    }

    public static List<StoryBattleData> getBattleStoriesByBattleTime(List<StoryBattleData> stories, StoryBattleData.BattleTime time)
    {
        List<StoryBattleData> ret = new List<StoryBattleData>();
        if (stories == null)
        {
            return ret;
        }
        foreach (StoryBattleData story in stories)
        {
            if (story.battleTime == time)
            {
                ret.Add(story);
            }
        }
        return ret;
    }
}
