/*
 * Declares callback delegate types for downloads, logon, card lists and UI events, the enums that
 * classify passive-skill triggers and processing modes, and an internal struct pairing a passive
 * skill model with a GameObject icon. The delegates carry no behaviour of their own, only the
 * signatures that handlers must match.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void OnDownloadProcess(string fullpath, float process);
/// <summary>
/// Success delivers the downloaded text and its size, while failure goes through
/// OnFinishedDownloadTextError with an error string instead.
/// </summary>
public delegate void OnFinishedDownloadText(string fullpath, string stringDownloaded, int size);
public delegate void OnFinishedDownloadTextError(string fullpath, string err);
/// <summary>
/// Gives the handler the path, the url and the AssetBundle that was loaded.
/// </summary>
public delegate void OnFinishedDownload(string path, string url, AssetBundle bundleDownloaded);
public delegate void OnFinishShowAwards();
public delegate void OnFinishGetOwnCardLists();
public delegate void OnFinishOwnCards();
public delegate void OnFinishSaveOwnCardList();
public delegate void OnBonuCardsDialogClose(bool hasShow);
public delegate void OnLogon3rdSuccess(string token, string username, string password, string ext);
public delegate void OnLogonRequestSuccess(int uid, int resultCode);
public delegate void OnClickActivityItem(bool isChecked, ActivityTitleItemCtrl titleCtrl, ActivityItemData titleData);
public delegate void OnClickHangUpTitleItem(EquipHangUpTitleItemCtrl titleCtrl, int taskid);
public delegate void OnFinishSwitchGroup(Dictionary<string, object> dicRst);
/// <summary>
/// Passes the outcome as OtherPlayerShili.EnumRequestResult together with the OtherPlayerShili
/// instance it concerns.
/// </summary>
public delegate void OnRequestOtherPlayerShiliSuccuss(OtherPlayerShili.EnumRequestResult result, OtherPlayerShili otherPlayer);
public delegate void OnShortCutBuySuccess(ShortBuyData data, Dictionary<string, object> rst);

/// <summary>
/// 这个是加载被动技能后，统一转换的格式
/// </summary>
public enum PassiveSkillTrigger
{
    /// <summary>
    /// InValid is 0, which is also the default value of an unset trigger.
    /// </summary>
    InValid = 0,
    OnAttacked = 1,
    OnAttackedByArcher = 2,
    OnAttackedByKnight = 3,
    /// <summary>
    /// Value 4 is skipped here, as is 9 before OnAattackingFootman, so a numeric loop over 1 to 30
    /// meets gaps.
    /// </summary>
    OnAttackedByFootman = 5,
    OnAttacking = 6,
    OnAttackingArcher = 7,
    OnAttackingKnight = 8,
    OnAattackingFootman = 10,
    OnWillBeDamagedBySkill = 11,
    OnIssueSkillToEnemy = 12,
    OnDead = 13,
    OnStart = 14,
    OnDamaged = 15,
    OnKillEnemyBySkill = 16,
    OnKillEnemyByAttack=17,
    OnTreated=18,
    OnIssueDamaged=19,
    OnContinuousAttackingSameTarget=20,
    OnIssueSkillToFriend=21, 
    OnKillEnemy=22,
    PerSecond=23,
    OnAttackingBySkill=24,
    OnDamagedBySkill=25,
    OnDamagedByAttack=26,
    OnIssueDamagedBySkill=27,
    OnIssueDamagedByAttack = 28,
    OnDying = 29,
    OnAttackingAndOnDying = 30
}

/// <summary>
/// 处理模式
/// </summary>
public enum PassiveSkillProcessMode
{
    /// <summary>
    /// 即时触发后，处理完属性立刻撤销
    /// </summary>
    Normal = 0,

    /// <summary>
    /// 伤害型（流血、爆炸类等）
    /// 隔一段时间触发计算
    /// </summary>
    Calculate = 1,
    /// <summary>
    /// 持续型（增益、减益类等
    /// 触发后，隔一段时间后撤销
    /// </summary>
    Permanent = 2,

    /// <summary>
    /// 只发生一次触发的类型
    /// </summary>
    Once = 3
}
//这个是被动技能捆绑的格式
internal struct PassiveSkillUnit
{
    /// <summary>
    /// 被动技能的型号
    /// </summary>
    public PassiveSkillModel Model;
    //用于释放的prefab
    public GameObject Icon;
}
