using UnityEngine;

/// <summary>
/// 管理了几个战斗动态读取的路径
/// </summary>
public enum EnumMonsterDic
{
	/// <summary>
	/// Each value selects which battle data path is loaded.
	/// </summary>
	EnumMonsterZhengzhan=0,//关卡战斗
	EnumMonsterCopy=1,//打酱油
	EnumMonsterFief=2,//封地挑战
}
