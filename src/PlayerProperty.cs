/// <summary>
/// 玩家属性
/// </summary>
 public enum PlayerProperty
{
    /// <summary>
    /// Values match property ids. Liangcao has no explicit value and takes 4 because it follows
    /// Yuanbao = 3.
    /// </summary>
    None = 0,
    /// <summary>
    /// 铜钱
    /// </summary>
    Tongqian = 1,
    /// <summary>
    /// 魂魄
    /// </summary>
    Soul = 2,
    /// <summary>
    /// 元宝
    /// </summary>
    Yuanbao = 3,
    /// <summary>
    /// 兵力
    /// </summary>
    Liangcao,
    /// <summary>
    /// 昵称
    /// </summary>
    NickName = 5,
    /// <summary>
    /// 等级
    /// </summary>
    Lv = 6,
    /// <summary>
    /// 经验
    /// </summary>
    exp = 7,
    /// <summary>
    /// 事迹
    /// </summary>
    costMax =8,
    /// <summary>
    /// 充值元宝
    /// </summary>
    RechargeYuanbao = 9,

    /// <summary>
    /// shiCai is 10, the last property id.
    /// </summary>
    shiCai =10,
}

 /// <summary>
 /// Controls how a property is shown. ProgressBar displays current/maximum.
 /// </summary>
 public enum PlayerPropertyType
 {
     None = 0,//无类型
     LabelInt = 1,//纯文字Int类型
     LabelString=2,//纯文字String类型
     ProgressBar = 3,//文字加进度条文字显示是当前/最大总值
 }
