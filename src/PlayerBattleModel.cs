/*
 * Holds a player's battle stats and converts them to and from a string dictionary keyed by field
 * name. Serialize writes all seven stats with ToString, and Deserialize reads the same keys back
 * into a new instance, so the key names in both methods must match. City attack and city HP are
 * stored in ObscuredInt backing fields behind plain int properties.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerBattleModel : DataResource.Model {

    /// <summary>
    /// Starts at 100; the property converts between ObscuredInt and int on each get and set.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt o_city_attack = 100; // 城堡攻撃力
    public int city_attack {
        get { return o_city_attack; }
        set { o_city_attack = value; }
    }

    public float atk_speed = 1f;     // 攻撃速度
    public float critical_rate = 50f; // クリティカル率

    public float tenacity;            // クリティカル抵抗力
    public float hit_rate = 100f;     // ヒット率
    public float hide_rate;      // 回避率

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt o_city_hp = 20000; // 城堡のライフ
    public int city_hp {
        get { return o_city_hp; }
        set { o_city_hp = value; }
    }


    public Dictionary<string, string> Serialize() {
        var dic = new Dictionary<string, string>();
        dic.Add("city_attack", this.city_attack.ToString());
        dic.Add("atk_speed", this.atk_speed.ToString());
        dic.Add("critical_rate", this.critical_rate.ToString());
        dic.Add("tenacity", this.tenacity.ToString());
        dic.Add("hit_rate", this.hit_rate.ToString());
        dic.Add("hide_rate", this.hide_rate.ToString());
        dic.Add("city_hp", this.city_hp.ToString());
        return dic;
    }

    /// <summary>
    /// Throws if any of the seven keys is missing or a value fails to parse. Parse uses the current
    /// culture, as ToString in Serialize does.
    /// </summary>
    public static PlayerBattleModel Deserialize(Dictionary<string, object> dicSerial) {
        return new PlayerBattleModel {
            city_attack   = int.Parse(dicSerial["city_attack"].ToString()),
            atk_speed     = float.Parse(dicSerial["atk_speed"].ToString()),
            critical_rate = float.Parse(dicSerial["critical_rate"].ToString()),
            tenacity      = float.Parse(dicSerial["tenacity"].ToString()),
            hit_rate      = float.Parse(dicSerial["hit_rate"].ToString()),
            hide_rate     = float.Parse(dicSerial["hide_rate"].ToString()),
            city_hp       = int.Parse(dicSerial["city_hp"].ToString()),
        };
    }
}
