using System.Collections.Generic;

/// <summary>
/// 战场环境 | one battle environment of battle_environment.json: the goal text, the win
/// conditions, the scene it is fought in, and the enemy cards of the battle.
/// </summary>
public class BattleEnvModel
{
    /// <summary>
    /// The battle scene; its name is the scene that is loaded.
    /// </summary>
    public enum BattleSceneType
    {
        Map_Capital,
        Map_jjc,
        Map_WJ,
    }

    public int Id;
    public string Goal = string.Empty;    // 战斗目标
    public int Win_Kill;                  // 击杀胜利的目标（0 为无此条件）
    public int Win_Repel;                 // 击退胜利的目标（0 为无此条件）
    public int Win_Protect;               // 保护胜利的目标
    public int Win_Persist;               // 坚持胜利的时间（秒，0 为无此条件）
    public int monster_minblood;          // 怪物的最低血量
    public BattleSceneType BattleScene;

    public CardGroupModel enemyGroup;
    public List<CardModel> allEnvironmentCard;   // 全部怪物（含NPC）
    public List<CardModel> lstEnvironmentCard;   // 上场的敌方卡牌
    public List<CardModel> lstEnvironmentNpcs;   // NPC
    public Dictionary<int, int> dicCurrentHp = new Dictionary<int, int>();  // 敌方卡牌序号 -> 当前血量（-1 满血）

    static Dictionary<int, BattleEnvModel> _dicCache = new Dictionary<int, BattleEnvModel>();

    public static void Reset()
    {
        _dicCache.Clear();
    }

    /// <summary>
    /// Reads the environment from battle_environment.json (keyed by id). Each call gives a fresh
    /// copy, so a battle may change its own cards and goals.
    /// </summary>
    public static BattleEnvModel GetBattleEnvById(int id)
    {
        if (!_dicCache.ContainsKey(id))
        {
            Dictionary<string, object> table = DataService.GetData("battle_environment.json") as Dictionary<string, object>;
            Dictionary<string, object> row = table[id.ToString()] as Dictionary<string, object>;
            BattleEnvModel env = new BattleEnvModel();
            env.Id = id;
            env.Goal = row["goal"].ToString();
            env.Win_Kill = int.Parse(row["win_kill"].ToString());
            env.Win_Repel = int.Parse(row["win_repel"].ToString());
            env.Win_Protect = int.Parse(row["win_protect"].ToString());
            env.Win_Persist = int.Parse(row["win_persist"].ToString());
            env.monster_minblood = int.Parse(row["monster_minblood"].ToString());
            env.BattleScene = (BattleSceneType)int.Parse(row["battle_scene"].ToString());
            _dicCache[id] = env;
        }
        return Deserialize(_dicCache[id].Serialize());
    }

    /// <summary>
    /// "id,kill,repel,protect,persist,minblood,scene,goal": the goal comes last, so it may hold
    /// commas. The cards are not kept.
    /// </summary>
    public string Serialize()
    {
        return Id + "," + Win_Kill + "," + Win_Repel + "," + Win_Protect + "," + Win_Persist + "," +
               monster_minblood + "," + (int)BattleScene + "," + Goal;
    }

    public static BattleEnvModel Deserialize(string serial)
    {
        string[] parts = serial.Split(new char[] { ',' }, 8);
        BattleEnvModel env = new BattleEnvModel();
        env.Id = int.Parse(parts[0]);
        env.Win_Kill = int.Parse(parts[1]);
        env.Win_Repel = int.Parse(parts[2]);
        env.Win_Protect = int.Parse(parts[3]);
        env.Win_Persist = int.Parse(parts[4]);
        env.monster_minblood = int.Parse(parts[5]);
        env.BattleScene = (BattleSceneType)int.Parse(parts[6]);
        env.Goal = parts[7];
        return env;
    }
}
